/*
 * Entity for a condition attached to one recognition zone, holding a doc type field, a value and a
 * comparison operator kept as text and exposed as an enum. It links up to its DocTypeField and its
 * DocTypeFieldRecognitionZone through properties that load on first access and are registered for
 * pre-save. ApplyPreSaveKeys then copies both parents' Ids into the foreign keys just before the
 * condition is written. A static helper deletes every condition whose field belongs to a given
 * document type with one parameterised SQL statement.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class DocTypeFieldRecognitionZoneCondition : esDocTypeFieldRecognitionZoneCondition
    {
        /// <summary>
        /// Foreign keys start as Guid.Empty, the value as empty text and the operator as Equals.
        /// </summary>
        public override void AddNew() {
            base.AddNew();
            DocTypeFieldRecognitionZoneId = Guid.Empty;
            DocTypeId = Guid.Empty;
            DocTypeFieldId = Guid.Empty;
            DocTypeFieldValue = "";
            ConditionOperatorEnum = RecognitionZoneConditionOperator.Equals;            
        }

        public RecognitionZoneConditionOperator ConditionOperatorEnum
        {
            // Parses case-insensitively but has no fallback: a null or unrecognised stored
            // operator makes Enum.Parse throw, unlike the zone's enum wrappers.
            get { return (RecognitionZoneConditionOperator)Enum.Parse(typeof(RecognitionZoneConditionOperator), ConditionOperator, true); }
            set { ConditionOperator = value.ToString(); }
        }

        /// <summary>
        /// No rows are loaded; the two new entities only supply table names and the connection for
        /// the statement.
        /// </summary>
        public static void DeleteByDocType(Guid docTypeId) {
            DocTypeFieldRecognitionZoneCondition zoneCond = new DocTypeFieldRecognitionZoneCondition();
            DocTypeField docTypeField = new DocTypeField();

            StringBuilder sb = new StringBuilder();
            // SQL Server style DELETE with a join: the first FROM names the table rows are removed
            // from, and the second starts the joined source.
            sb.AppendFormat("DELETE FROM {0} FROM {0}", zoneCond.es.Source);
            // Joins each condition's DocTypeFieldId to the field table's Id.
            sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                            docTypeField.es.Source, zoneCond.es.Source,
                            "DocTypeFieldId",
                            "Id");

            // Rows are chosen by the linked field's DocTypeId, not by the condition's own
            // DocTypeId column.
            sb.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId",
                            docTypeField.es.Source, "DocTypeId");

            // The document type id is passed as the @docTypeId parameter rather than formatted
            // into the SQL text.
            esParameters parms = new esParameters();
            parms.Add("docTypeId", docTypeId);

            zoneCond.ExecuteNonQuery(esQueryType.Text, sb.ToString(), parms);
        }

        #region Foreign Keys

        #region UpToDocTypeFieldByDocTypeFieldId - Many To One
        [System.Xml.Serialization.XmlIgnore]
        public DocTypeField UpToDocTypeFieldByDocTypeFieldId
        {
            get
            {
                // Loads only when DocTypeFieldId has a value; otherwise it returns null and leaves
                // the cache empty, so a later get tries again.
                if (_UpToDocTypeFieldByDocTypeFieldId is null)
                    if (DocTypeFieldId.HasValue) {
                        _UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
                        _UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = es.Connection.Name;
                        SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
                        _UpToDocTypeFieldByDocTypeFieldId.Query.Where(_UpToDocTypeFieldByDocTypeFieldId.Query.Id == DocTypeFieldId);
                        _UpToDocTypeFieldByDocTypeFieldId.Query.Load();
                    }

                return _UpToDocTypeFieldByDocTypeFieldId;
            }

            set
            {
                // Drops any earlier pre-save registration before the new parent is stored.
                RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");

                // Compared before assignment, so PropertyChanged fires only when a different
                // object is assigned.
                bool changed = _UpToDocTypeFieldByDocTypeFieldId != value;

                if (value is null) {
                    // Assigning null clears DocTypeFieldId at once; assigning a parent sets it to
                    // that parent's Id.
                    DocTypeFieldId = ((System.Guid?)null);
                    _UpToDocTypeFieldByDocTypeFieldId = null;
                } else {
                    DocTypeFieldId = value.Id;
                    _UpToDocTypeFieldByDocTypeFieldId = value;
                    SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
                }

                if (changed)
                    OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
            }
        }
        #endregion

        #region UpToDocTypeFieldRecognitionZone - Many To One
        private DocTypeFieldRecognitionZone _UpToDocTypeFieldRecognitionZone;

        [System.Xml.Serialization.XmlIgnore]
        public DocTypeFieldRecognitionZone UpToDocTypeFieldRecognitionZone
        {
            get
            {
                // Same lazy load, keyed by DocTypeFieldRecognitionZoneId and returning null when
                // that key is unset.
                if (_UpToDocTypeFieldRecognitionZone is null)
                    if (DocTypeFieldRecognitionZoneId.HasValue) {
                        _UpToDocTypeFieldRecognitionZone = new DocTypeFieldRecognitionZone();
                        _UpToDocTypeFieldRecognitionZone.es.Connection.Name = es.Connection.Name;
                        SetPreSave("UpToDocTypeFieldRecognitionZone", _UpToDocTypeFieldRecognitionZone);
                        _UpToDocTypeFieldRecognitionZone.Query.Where(_UpToDocTypeFieldRecognitionZone.Query.Id == DocTypeFieldRecognitionZoneId);
                        _UpToDocTypeFieldRecognitionZone.Query.Load();
                    }

                return _UpToDocTypeFieldRecognitionZone;
            }

            set
            {
                RemovePreSave("UpToDocTypeFieldRecognitionZone");

                // Unlike the field link, this setter leaves DocTypeFieldRecognitionZoneId alone:
                // the key follows the assigned zone only in ApplyPreSaveKeys, and assigning null
                // keeps the old key.
                if (value is null)
                    _UpToDocTypeFieldRecognitionZone = null;
                else
                {
                    _UpToDocTypeFieldRecognitionZone = value;
                    SetPreSave("UpToDocTypeFieldRecognitionZone", _UpToDocTypeFieldRecognitionZone);
                }

                // Raised on every set, including when the same zone is assigned again.
                OnPropertyChanged("UpToDocTypeFieldRecognitionZone");
            }
        }
        #endregion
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
            // Both parents' Ids are copied unless this row is deleted, so a field or zone
            // registered for pre-save passes its current Id into the keys here.
            if (!es.IsDeleted && _UpToDocTypeFieldByDocTypeFieldId is not null)
                DocTypeFieldId = _UpToDocTypeFieldByDocTypeFieldId.Id;

            if (!es.IsDeleted && _UpToDocTypeFieldRecognitionZone is not null)
                DocTypeFieldRecognitionZoneId = _UpToDocTypeFieldRecognitionZone.Id;
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }
        #endregion

        #region Constructors
        public DocTypeFieldRecognitionZoneCondition() { /*nop*/ }

        public DocTypeFieldRecognitionZoneCondition(DataRow row) : base(row) { /*nop*/ }
        #endregion

        #region Query Logic
        private DocTypeFieldRecognitionZoneConditionQuery query;

        protected override IMetadata Meta { get => DocTypeFieldRecognitionZoneConditionMetadata.Meta(); }

        protected override esDocTypeFieldRecognitionZoneConditionQuery GetDynamicQuery()
        {
            // Built and initialised once, then shared with the Query property.
            if (query is null) {
                query = new DocTypeFieldRecognitionZoneConditionQuery();
                InitQuery(query);
            }

            return query;
        }

        [Browsable(false)]
        public DocTypeFieldRecognitionZoneConditionQuery Query
        {
            get
            {
                if (query is null) {
                    query = new DocTypeFieldRecognitionZoneConditionQuery();
                    InitQuery(query);
                }

                return query;
            }
        }

        /// <summary>
        /// The next access to Query starts a new query.
        /// </summary>
        public void QueryReset() {
            query = null;
        }

        /// <summary>
        /// Swaps in the caller's query, initialises it and loads through it, returning the Load
        /// result.
        /// </summary>
        public bool Load(DocTypeFieldRecognitionZoneConditionQuery query) {
            this.query = query;
            InitQuery(this.query);
            return Query.Load();
        }
        #endregion
    }
}
