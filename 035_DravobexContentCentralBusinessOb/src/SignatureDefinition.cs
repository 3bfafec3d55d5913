/*
 * Entity for a signature definition row. It adds a locking load, a permission check and a lazily
 * loaded child collection of SignatureDefinitionSignature rows keyed by SignatureDefinitionId. The
 * child collection is registered through SetPostSave, and ApplyPostSaveKeys copies this entity's
 * Id into every child still marked as added. Assigning null to the collection property drops and
 * unregisters it, so the next read reloads it. Query, GetDynamicQuery and Load(query) share one
 * cached query object, which QueryReset clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class SignatureDefinition : esSignatureDefinition, ISignatureDefinition
    {
        /// <summary>
        /// Loads the row with this Id using the SQL Server UPDLOCK and HOLDLOCK hints, so inside a
        /// transaction other lockers of that row wait until commit. Returns whether the load
        /// succeeded. The table name is taken from es.Source.
        /// </summary>
        internal bool LoadForApprovalSignatureUpdate(Guid id)
        {
            esParameters es = new esParameters();
            es.Add("id", id);
            return this.Load(esQueryType.SQL,
                "SELECT * FROM [" + this.es.Source + "] WITH (UPDLOCK,HOLDLOCK) WHERE [Id]=@id", es);
        }

        /// <summary>
        /// Permissions are fetched before the administrator check, so the lookup runs even for
        /// administrators, and authenticatedUser.Id must have a value. For non-administrators
        /// AllowDocTypeAdmin must also have a value, since .Value is read.
        /// </summary>
        public static bool UserHasPermissionToDefineSignatureLocations(
            User authenticatedUser, Guid docTypeId)
        {
            DocTypePermission docTypePermission = DocTypePermission.GetUnifiedPermissions(
                docTypeId, authenticatedUser.Id.Value);
            return (authenticatedUser.IsAdministrator()
                || docTypePermission.AllowDocTypeAdmin.Value);
        }

        /// <summary>
        /// Null until the collection property is first read, and null again after the property is
        /// set to null.
        /// </summary>
        SignatureDefinitionSignatureCollection _SignatureDefinitionSignatureCollectionBySignatureDefinitionId;

        /// <summary>
        /// Returns the child collection as its base type; reading it triggers the lazy load below.
        /// </summary>
        public EntitySpaces.Core.esEntityCollection GetSignatureCollection()
        {
            return this.SignatureDefinitionSignatureCollectionBySignatureDefinitionId;
        }

        [System.Xml.Serialization.XmlIgnore]
        public SignatureDefinitionSignatureCollection SignatureDefinitionSignatureCollectionBySignatureDefinitionId
        {
            get
            {
                // The collection is built and loaded only on first access; later reads return the
                // cached instance.
                if (this._SignatureDefinitionSignatureCollectionBySignatureDefinitionId == null)
                {
                    this._SignatureDefinitionSignatureCollectionBySignatureDefinitionId = new SignatureDefinitionSignatureCollection();
                    // Copies the connection name so the child collection loads from the same
                    // connection as this entity.
                    this._SignatureDefinitionSignatureCollectionBySignatureDefinitionId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("SignatureDefinitionSignatureCollectionBySignatureDefinitionId",
                        this._SignatureDefinitionSignatureCollectionBySignatureDefinitionId);

                    // For an unsaved entity with a null Id, the collection starts empty with no
                    // foreign key entry. Its added children get SignatureDefinitionId in
                    // ApplyPostSaveKeys instead.
                    if (this.Id != null)
                    {
                        this._SignatureDefinitionSignatureCollectionBySignatureDefinitionId.Query.Where(this._SignatureDefinitionSignatureCollectionBySignatureDefinitionId.Query.SignatureDefinitionId == this.Id);
                        this._SignatureDefinitionSignatureCollectionBySignatureDefinitionId.Query.Load();

                        // Auto-hook up the collection's foreign key
                        this._SignatureDefinitionSignatureCollectionBySignatureDefinitionId.fks.Add("SignatureDefinitionId", this.Id);
                    }
                }

                return this._SignatureDefinitionSignatureCollectionBySignatureDefinitionId;
            }

            set
            {
                // Any value other than null throws, so this setter can clear the cached collection
                // but never replace it.
                if (value != null) throw new Exception("'value' Must be null");

                // When nothing is cached, the setter does nothing and raises no change
                // notification.
                if (this._SignatureDefinitionSignatureCollectionBySignatureDefinitionId != null)
                {
                    this.RemovePostSave("SignatureDefinitionSignatureCollectionBySignatureDefinitionId");
                    this._SignatureDefinitionSignatureCollectionBySignatureDefinitionId = null;

                    this.OnPropertyChanged("SignatureDefinitionSignatureCollectionBySignatureDefinitionId");
                }
            }
        }

        /// <summary>
        /// Reports the child collection as the only hierarchical property, with a new
        /// SignatureDefinitionSignature as its item template.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

            props.Add(new esPropertyDescriptor(this, "SignatureDefinitionSignatureCollectionBySignatureDefinitionId", typeof(SignatureDefinitionSignatureCollection), new SignatureDefinitionSignature()));

            return props;
        }

        protected override void ApplyPreSaveKeys()
        {
        }

        /// <summary>
        /// If the collection was never read there is nothing to update. Children loaded from the
        /// database already hold the key, so only rows in the added state receive this.Id.
        /// </summary>
        protected override void ApplyPostSaveKeys()
        {
            if (this._SignatureDefinitionSignatureCollectionBySignatureDefinitionId != null)
            {
                foreach (SignatureDefinitionSignature obj in this._SignatureDefinitionSignatureCollectionBySignatureDefinitionId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.SignatureDefinitionId = this.Id;
                    }
                }
            }
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

        ///<summary>        
        /// Default Constructor
        ///</summary>
        public SignatureDefinition() : base()
        {
        }

        /// <summary>
        /// Wraps an existing DataRow, as the collection does for each row it loads.
        /// </summary>
        public SignatureDefinition(System.Data.DataRow row) : base(row)
        {
        }

        /// <summary>
        /// Not serialized, so after deserialization it is null and is rebuilt on next use.
        /// </summary>
        [NonSerialized]
        private SignatureDefinitionQuery query;

        protected override EntitySpaces.Interfaces.IMetadata Meta
        {
            get { return SignatureDefinitionMetadata.Meta(); }
        }

        /// <summary>
        /// Uses the same lazy field as Query, so both return one shared instance.
        /// </summary>
        protected override esSignatureDefinitionQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new SignatureDefinitionQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        [System.ComponentModel.Browsable(false)]
        public SignatureDefinitionQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new SignatureDefinitionQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// The next access to Query builds a fresh query without earlier conditions.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's, initializes it for this entity, then loads
        /// through it. The query stays cached afterwards, so later reads of Query return it.
        /// </summary>
        public bool Load(SignatureDefinitionQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
    }
}
