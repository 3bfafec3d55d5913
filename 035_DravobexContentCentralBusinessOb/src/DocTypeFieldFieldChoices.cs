/*
 * Entity holding the choice-list text of one doc type field. On first access it loads its parent
 * DocTypeField, but only when DocTypeFieldId has a value. It registers that parent for pre-save,
 * so ApplyPreSaveKeys can copy the parent's Id into DocTypeFieldId just before this row is
 * written. Queries are cached per instance: Query and GetDynamicQuery share one lazily built
 * object, Load swaps in a caller's query, and QueryReset discards it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class DocTypeFieldFieldChoices : esDocTypeFieldFieldChoices
    {
        public override void AddNew() {
            base.AddNew();
            // New rows start with an empty choice string rather than null.
            FieldChoices = "";
        }

        #region Custom Data Properties

        #region UpToDocTypeField - Many To One
        /// <summary>
        /// Cached parent; null until it is first loaded or assigned.
        /// </summary>
        private DocTypeField _UpToDocTypeField;

        [System.Xml.Serialization.XmlIgnore]
        public DocTypeField UpToDocTypeField
        {
            get
            {
                // Loads only when a foreign key is present; with DocTypeFieldId null the getter
                // returns null and caches nothing, so a later get tries again.
                if (_UpToDocTypeField is null)
                    if (DocTypeFieldId.HasValue) {
                        _UpToDocTypeField = new DocTypeField();
                        // The parent uses the same named connection as this entity.
                        _UpToDocTypeField.es.Connection.Name = es.Connection.Name;
                        SetPreSave("UpToDocTypeField", _UpToDocTypeField);
                        _UpToDocTypeField.Query.Where(_UpToDocTypeField.Query.Id == DocTypeFieldId);
                        _UpToDocTypeField.Query.Load();
                    }

                return _UpToDocTypeField;
            }

            set
            {
                // Drops any earlier registration before the new value is stored.
                RemovePreSave("UpToDocTypeField");

                // Assigning does not touch DocTypeFieldId; the key is copied from the parent only
                // in ApplyPreSaveKeys at save time, and setting null leaves the current key as it
                // is.
                if (value is null)
                    _UpToDocTypeField = null;
                else
                {
                    _UpToDocTypeField = value;
                    SetPreSave("UpToDocTypeField", _UpToDocTypeField);
                }

                // Raised on every set, even when the same object is assigned again.
                OnPropertyChanged("UpToDocTypeField");
            }
        }
        #endregion

        #region Properties for Queues
        /// <summary>
        /// No child collections are exposed, so the list is empty.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties() {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

            return props;
        }
        #endregion

        #region Save Overrides
        protected override void ApplyPreSaveKeys()
        {
            // Skipped for deleted rows; otherwise an assigned parent's Id replaces any key set
            // directly on DocTypeFieldId.
            if (!es.IsDeleted && _UpToDocTypeField is not null)
                DocTypeFieldId = _UpToDocTypeField.Id;
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }
        #endregion

        #endregion

        #region Constructors
        public DocTypeFieldFieldChoices() { /*nop*/ }

        public DocTypeFieldFieldChoices(DataRow row) : base(row) { /*nop*/ }
        #endregion

        #region Query Logic
        private DocTypeFieldFieldChoicesQuery query;

        protected override IMetadata Meta { get => DocTypeFieldFieldChoicesMetadata.Meta(); }

        protected override esDocTypeFieldFieldChoicesQuery GetDynamicQuery()
        {
            // Creates and initialises the query once; later calls return the same instance that
            // the Query property hands out.
            if (query is null) {
                query = new DocTypeFieldFieldChoicesQuery();
                InitQuery(query);
            }

            return query;
        }

        [Browsable(false)]
        public DocTypeFieldFieldChoicesQuery Query
        {
            get
            {
                if (query is null) {
                    query = new DocTypeFieldFieldChoicesQuery();
                    InitQuery(query);
                }

                return query;
            }
        }

        /// <summary>
        /// The next access to Query builds a new query.
        /// </summary>
        public void QueryReset() {
            query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's and initialises it; Query then returns that
        /// same object, so the caller's conditions are the ones loaded and Load's result is passed
        /// back.
        /// </summary>
        public bool Load(DocTypeFieldFieldChoicesQuery query) {
            this.query = query;
            InitQuery(this.query);
            return Query.Load();
        }
        #endregion
    }
}
