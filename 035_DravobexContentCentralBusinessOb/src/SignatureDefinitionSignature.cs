/*
 * Entity for one signature within a signature definition, built on the EntitySpaces base class. It
 * lazily loads its child approval process members (those whose
 * ApprovalSignatureDefinitionSignatureId equals this Id) and its parent SignatureDefinition,
 * registering each with the save pipeline. The parent is registered as a pre-save item and the
 * children as post-save items. Before saving, ApplyPreSaveKeys copies the parent's Id into
 * SignatureDefinitionId, and after saving, ApplyPostSaveKeys stamps this row's Id onto newly added
 * children. Query and GetDynamicQuery lazily create the same query field, and Load replaces it.
 */
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects {
    [Serializable]
    public class SignatureDefinitionSignature : esSignatureDefinitionSignature, ISignatureDefinitionSignature, ISignature {
        #region Vars

        public bool IsNew { get; set; }
        public Guid? MappingId { get; set; }
        /// <summary>
        /// Always reports false; no state on this type can change it.
        /// </summary>
        public bool? LocationIsLocked => false;
        private ApprovalProcessMemberCollection _ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId;
        private SignatureDefinitionSignatureQuery query;
        /// <summary>
        /// Read-only view of DefaultValue, so setting a value goes through DefaultValue.
        /// </summary>
        public string Value => this.DefaultValue;

        #endregion Vars

        #region Constructors

        public SignatureDefinitionSignature() {
        }

        public SignatureDefinitionSignature(DataRow row) : base(row) {
        }

        #endregion Constructors

        #region Properties

        [XmlIgnore]
        public ApprovalProcessMemberCollection ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId {
            get {
                // Built only on the first read and then cached; assigning null through the setter
                // drops the cache so the next read queries again.
                if (this._ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId == null) {
                    this._ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId = new ApprovalProcessMemberCollection();
                    // The child collection takes this entity's connection name so it loads from
                    // the same connection.
                    this._ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId.es.Connection.Name = this.es.Connection.Name;
                    // Registered as post-save so this row is saved before its children, letting
                    // ApplyPostSaveKeys give them the new Id.
                    this.SetPostSave("ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId", this._ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId);

                    // For an unsaved row with a null Id, the collection stays empty and
                    // unfiltered; children added to it still get the key later in
                    // ApplyPostSaveKeys.
                    if (this.Id != null) {
                        this._ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId.Query.Where(this._ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId.Query.ApprovalSignatureDefinitionSignatureId == this.Id);
                        this._ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId.Query.Load();

                        // Auto-hook up the foreign key(s)
                        this._ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId.fks.Add("ApprovalSignatureDefinitionSignatureId", this.Id);
                    }
                }

                return this._ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId;
            }

            set {
                // Only null is accepted, and it serves purely to discard the cached collection and
                // its post-save registration.
                if (value != null) throw new Exception("'value' Must be null");

                if (this._ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId != null) {
                    this.RemovePostSave("ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId");
                    this._ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId = null;
                    this.OnPropertyChanged("ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId");
                }
            }
        }

        [XmlIgnore]
        public SignatureDefinition UpToSignatureDefinitionBySignatureDefinitionId {
            get {
                // Loads only when a foreign key is present; with SignatureDefinitionId null the
                // getter returns null and caches nothing.
                if (this._UpToSignatureDefinitionBySignatureDefinitionId == null
                    && this.SignatureDefinitionId != null) {
                    this._UpToSignatureDefinitionBySignatureDefinitionId = new SignatureDefinition();
                    this._UpToSignatureDefinitionBySignatureDefinitionId.es.Connection.Name = this.es.Connection.Name;
                    // Registered as pre-save so the parent is saved first and its Id can be copied
                    // in ApplyPreSaveKeys.
                    this.SetPreSave("UpToSignatureDefinitionBySignatureDefinitionId", this._UpToSignatureDefinitionBySignatureDefinitionId);
                    this._UpToSignatureDefinitionBySignatureDefinitionId.Query.Where(this._UpToSignatureDefinitionBySignatureDefinitionId.Query.Id == this.SignatureDefinitionId);
                    this._UpToSignatureDefinitionBySignatureDefinitionId.Query.Load();
                }

                return this._UpToSignatureDefinitionBySignatureDefinitionId;
            }

            set {
                // Removed first so that assigning null leaves no stale pre-save entry; a non-null
                // value is registered again below.
                this.RemovePreSave("UpToSignatureDefinitionBySignatureDefinitionId");

                // Reference comparison, so assigning the object already held raises no change
                // event.
                var changed = this._UpToSignatureDefinitionBySignatureDefinitionId != value;

                if (value == null) {
                    this.SignatureDefinitionId = null;
                    this._UpToSignatureDefinitionBySignatureDefinitionId = null;
                } else {
                    // The key is copied now; if the parent is unsaved its Id may still be null,
                    // and ApplyPreSaveKeys copies it again before saving.
                    this.SignatureDefinitionId = value.Id;
                    this._UpToSignatureDefinitionBySignatureDefinitionId = value;
                    this.SetPreSave("UpToSignatureDefinitionBySignatureDefinitionId", this._UpToSignatureDefinitionBySignatureDefinitionId);
                }

                if (changed) {
                    this.OnPropertyChanged("UpToSignatureDefinitionBySignatureDefinitionId");
                }
            }
        }

        #endregion Properties

        #region Overrides

        /// <summary>
        /// Only the child collection is exposed for hierarchical binding; the parent reference is
        /// not listed.
        /// </summary>
        protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties() {
            System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
            props.Add(new esPropertyDescriptor(this, "ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId", typeof(ApprovalProcessMemberCollection), new ApprovalProcessMember()));
            return props;
        }

        protected override void ApplyPreSaveKeys() {
            // Skipped for deleted rows so a delete does not rewrite the foreign key.
            if (!this.es.IsDeleted && this._UpToSignatureDefinitionBySignatureDefinitionId != null) {
                this.SignatureDefinitionId = this._UpToSignatureDefinitionBySignatureDefinitionId.Id;
            }
        }

        protected override void ApplyPostSaveKeys() {
            if (this._ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId != null) {
                foreach (ApprovalProcessMember obj in this._ApprovalProcessMemberCollectionByApprovalSignatureDefinitionSignatureId) {
                    // Only newly added children are updated; rows already loaded keep their
                    // existing key.
                    if (obj.es.IsAdded) {
                        obj.ApprovalSignatureDefinitionSignatureId = this.Id;
                    }
                }
            }
        }

        /// <summary>
        /// No one-to-one relations need keys after saving.
        /// </summary>
        protected override void ApplyPostOneSaveKeys() {
            /* Do Nothing */
        }

        protected override IMetadata Meta {
            get { return SignatureDefinitionSignatureMetadata.Meta(); }
        }

        protected override esSignatureDefinitionSignatureQuery GetDynamicQuery() {
            // Shares the query field with Query, so both return the same instance until QueryReset
            // or Load replaces it.
            if (this.query == null) {
                this.query = new SignatureDefinitionSignatureQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        #endregion Overrides

        #region Query

        [Browsable(false)]
        public SignatureDefinitionSignatureQuery Query {
            get {
                if (this.query == null) {
                    this.query = new SignatureDefinitionSignatureQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        public void QueryReset() {
            // The next access to Query or GetDynamicQuery builds and initialises a fresh query.
            this.query = null;
        }

        public bool Load(SignatureDefinitionSignatureQuery query) {
            // The caller's query replaces the stored one and is initialised against this entity;
            // the result is whatever Load returns.
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion Query
    }

    [Serializable]
    public class SignatureDefinitionSignatureQuery : esSignatureDefinitionSignatureQuery {
        public SignatureDefinitionSignatureQuery() {
        }

        /// <summary>
        /// Sets the alias this query uses when it takes part in a join.
        /// </summary>
        public SignatureDefinitionSignatureQuery(string joinAlias) {
            this.es.JoinAlias = joinAlias;
        }
    }
}
