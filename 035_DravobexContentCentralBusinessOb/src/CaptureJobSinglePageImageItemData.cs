/*
 * Holds the image bytes of one capture job page as an EntitySpaces entity, with a lazily loaded
 * link to the owning page. New rows start with empty byte arrays rather than null. Two methods
 * write either the raw bytes or the CCITT Group 4 bytes to disk. When a parent page is loaded or
 * assigned, it is registered so that ApplyPreSaveKeys copies its Id into
 * CaptureJobSinglePageImageItemId.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects {
    [Serializable]
    public class CaptureJobSinglePageImageItemData :
        esCaptureJobSinglePageImageItemData {

        public CaptureJobSinglePageImageItemData() {

        }

        public CaptureJobSinglePageImageItemData(DataRow row)
            : base(row) {

        }

        #region Class Specific Code

        /// <summary>
        /// Both blobs start as zero-length arrays, so a new row holds empty image data rather than
        /// null until it is set.
        /// </summary>
        public override void AddNew() {
            base.AddNew();
            this.ItemData = new byte[] { };
            this.ItemDataCcittGroup4 = new byte[] { };
        }

        /// <summary>
        /// Writes ItemData to filePath as raw bytes with no length prefix. With overwrite true an
        /// existing file is truncated; with false, FileMode.CreateNew throws an IOException if the
        /// file exists. Other processes may read the file while it is being written.
        /// </summary>
        public void ItemDataToFile(string filePath, bool overwrite) {
            FileMode fm = overwrite ? FileMode.Create : FileMode.CreateNew;
            using (FileStream stream = new
                    FileStream(filePath, fm, FileAccess.ReadWrite, FileShare.Read)) {
                using (BinaryWriter writer = new BinaryWriter(stream)) {
                    writer.Write(this.ItemData);

                    writer.Flush();
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Same as ItemDataToFile, but for the CCITT Group 4 bytes.
        /// </summary>
        public void ItemDataCcittGroup4ToFile(string filePath, bool overwrite) {
            // The extension is replaced whatever the caller passed, so both page1.dat and page1
            // become page1.tif.
            filePath = Path.ChangeExtension(filePath, ".tif");

            FileMode fm = overwrite ? FileMode.Create : FileMode.CreateNew;
            using (FileStream stream = new
                    FileStream(filePath, fm, FileAccess.ReadWrite, FileShare.Read)) {
                using (BinaryWriter writer = new BinaryWriter(stream)) {
                    writer.Write(this.ItemDataCcittGroup4);

                    writer.Flush();
                    writer.Close();
                }
            }
        }

        #endregion

        [XmlIgnore]
        public CaptureJobSinglePageImageItem UpToCaptureJobSinglePageImageItem {
            // On the first get, loads the page whose Id equals CaptureJobSinglePageImageItemId
            // over the same connection name and registers it for the pre-save key copy. While the
            // foreign key is null, it returns null until a value is set.
            get {
                if (this._UpToCaptureJobSinglePageImageItem == null
                    && CaptureJobSinglePageImageItemId != null) {

                    this._UpToCaptureJobSinglePageImageItem = new CaptureJobSinglePageImageItem();
                    this._UpToCaptureJobSinglePageImageItem.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToCaptureJobSinglePageImageItem", this._UpToCaptureJobSinglePageImageItem);
                    this._UpToCaptureJobSinglePageImageItem.Query.Where(this._UpToCaptureJobSinglePageImageItem.Query.Id == this.CaptureJobSinglePageImageItemId);
                    this._UpToCaptureJobSinglePageImageItem.Query.Load();
                }

                return this._UpToCaptureJobSinglePageImageItem;
            }

            set {
                // The old registration is removed first so a replaced parent no longer feeds the
                // key.
                this.RemovePreSave("UpToCaptureJobSinglePageImageItem");


                if (value == null) {
                    this._UpToCaptureJobSinglePageImageItem = null;
                } else {
                    this._UpToCaptureJobSinglePageImageItem = value;
                    this.SetPreSave("UpToCaptureJobSinglePageImageItem", this._UpToCaptureJobSinglePageImageItem);
                }

                this.OnPropertyChanged("UpToCaptureJobSinglePageImageItem");
            }
        }


        /// <summary>
        /// No child collections are exposed for hierarchical binding.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties() {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

            return props;
        }

        /// <summary>
        /// Copies the parent's Id into the foreign key unless this row is being deleted, so
        /// assigning a parent is enough to link the row on save.
        /// </summary>
        protected override void ApplyPreSaveKeys() {
            if (!this.es.IsDeleted && this._UpToCaptureJobSinglePageImageItem != null) {
                this.CaptureJobSinglePageImageItemId = this._UpToCaptureJobSinglePageImageItem.Id;
            }
        }

        protected override void ApplyPostSaveKeys() {

        }

        protected override void ApplyPostOneSaveKeys() {

        }

        /// <summary>
        /// Cached parent page; null until loaded by the getter or assigned.
        /// </summary>
        private CaptureJobSinglePageImageItem _UpToCaptureJobSinglePageImageItem;

        protected override IMetadata Meta {
            get {
                return CaptureJobSinglePageImageItemDataMetadata.Meta();
            }
        }

        /// <summary>
        /// Returns the same lazily created query field that the Query property uses.
        /// </summary>
        protected override esCaptureJobSinglePageImageItemDataQuery GetDynamicQuery() {
            if (this.query == null) {
                this.query = new CaptureJobSinglePageImageItemDataQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        #region Query Logic

        private CaptureJobSinglePageImageItemDataQuery query;

        [BrowsableAttribute(false)]
        public CaptureJobSinglePageImageItemDataQuery Query {
            get {
                if (this.query == null) {
                    this.query = new CaptureJobSinglePageImageItemDataQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// Clears the cached query so the next Query access starts empty.
        /// </summary>
        public void QueryReset() {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's, links it to this entity and loads through
        /// it.
        /// </summary>
        public bool Load(CaptureJobSinglePageImageItemDataQuery query) {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion
    }


}
