/*
 * Typed EntitySpaces collection of page image data rows. It supplies the metadata and builds a
 * typed entity for each loaded row. It keeps one lazily created query that Query and
 * GetDynamicQuery share, so conditions set through either are the ones loads use until QueryReset
 * or Load(query) replaces them. It adds a typed AddNew, FindByPrimaryKey, enumeration and a List
 * conversion.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

#endregion


namespace Dravobex.ContentCentral.BusinessObjects {
    [XmlType("CaptureJobSinglePageImageItemDataCollection")]
    [Serializable]
    public class CaptureJobSinglePageImageItemDataCollection :
        esCaptureJobSinglePageImageItemDataCollection,
        IEnumerable<CaptureJobSinglePageImageItemData> {

        protected override IMetadata Meta {
            get {
                return CaptureJobSinglePageImageItemDataMetadata.Meta();
            }
        }

        protected override esDynamicQuery GetDynamicQuery() {
            if (this.query == null) {
                this.query = new CaptureJobSinglePageImageItemDataQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Wraps each loaded DataRow in a typed data entity.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row) {
            return new CaptureJobSinglePageImageItemData(row);
        }

        protected override esEntity CreateEntity() {
            return new CaptureJobSinglePageImageItemData();
        }

        #region Query Logic

        /// <summary>
        /// Cached query; null means the next access builds and initialises a new one.
        /// </summary>
        private CaptureJobSinglePageImageItemDataQuery query;

        [BrowsableAttribute(false)]
        public CaptureJobSinglePageImageItemDataQuery Query {
            get {
                if (this.query == null) {
                    this.query = new CaptureJobSinglePageImageItemDataQuery();
                    // InitQuery links the new query to this collection so its Load fills these
                    // rows.
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// Drops the cached query so the next load starts without earlier conditions.
        /// </summary>
        public void QueryReset() {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's, links it and loads; the caller's query
        /// stays cached afterwards.
        /// </summary>
        public bool Load(CaptureJobSinglePageImageItemDataQuery query) {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion

        #region Data Properties

        public CaptureJobSinglePageImageItemData AddNew() {
            CaptureJobSinglePageImageItemData entity =
                this.AddNewEntity() as CaptureJobSinglePageImageItemData;
            return entity;
        }

        /// <summary>
        /// The key is the owning page id, boxed to object for the base lookup, and the result is
        /// cast to the typed entity.
        /// </summary>
        public CaptureJobSinglePageImageItemData
                FindByPrimaryKey(System.Guid captureJobSinglePageImageItemId) {
            return this.FindByPrimaryKey(
                (object)captureJobSinglePageImageItemId) as CaptureJobSinglePageImageItemData;
        }

        #endregion

        #region IEnumerable<CaptureJobSinglePageImageItemData> Members

        /// <summary>
        /// Casts each element of the non-generic enumerator; one of another type comes out as null.
        /// </summary>
        IEnumerator<CaptureJobSinglePageImageItemData>
                IEnumerable<CaptureJobSinglePageImageItemData>.GetEnumerator() {
            IEnumerable enumerable = this as IEnumerable;
            IEnumerator iterator = enumerable.GetEnumerator();
            while (iterator.MoveNext()) {
                yield return iterator.Current as CaptureJobSinglePageImageItemData;
            }
        }
        #endregion

        #region Class Specific Code
        /// <summary>
        /// Copies the entities into a new List in collection order; changes to the list's
        /// membership don't touch the collection.
        /// </summary>
        public static implicit operator List<CaptureJobSinglePageImageItemData>(
                CaptureJobSinglePageImageItemDataCollection coll) {
            List<CaptureJobSinglePageImageItemData> list =
                new List<CaptureJobSinglePageImageItemData>();

            foreach (CaptureJobSinglePageImageItemData emp in coll) {
                list.Add(emp);
            }

            return list;
        }
        #endregion
    }
}
