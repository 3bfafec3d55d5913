/*
 * Holds a user's signature definition together with its child signature rows, and serves them
 * through ISignatureDefinition. The child collection is created and loaded on first read, filtered
 * by this definition's Id, and registered for post-save, so saving the definition also saves its
 * children after it. ApplyPostSaveKeys then gives newly added children the Id that the saved
 * definition now has. The owning User is lazily loaded, sets UserId when assigned, and is
 * registered for pre-save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UserSignatureDefinition' table
	/// </summary>

	[Serializable]
	public class UserSignatureDefinition : esUserSignatureDefinition, ISignatureDefinition
	{
        /// <summary>
        /// Both conditions must match, so a definition loads only for the user who owns it. When
        /// the Id exists under another user, the method returns false.
        /// </summary>
        public bool LoadByUserIdAndPrimaryKey(Guid userId, Guid id)
        {
            var qry1 = this.Query;
            qry1.Where(qry1.And(qry1.Id.Equal(id), qry1.UserId.Equal(userId)));
            return qry1.Load();
        }

        /// <summary>
        /// Gives the interface the same child collection as the property below, which triggers its
        /// lazy load on first call.
        /// </summary>
        public EntitySpaces.Core.esEntityCollection GetSignatureCollection()
        {
            return this.UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId;
        }

        #region Related Entities

        /// <summary>
        /// Child signatures, cached after the first read and cleared only by assigning null to the
        /// property.
        /// </summary>
        private UserSignatureDefinitionSignatureCollection _UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId;

        [XmlIgnore]
        public UserSignatureDefinitionSignatureCollection UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId
        {
            get
            {
                // Registered for post-save even when nothing is loaded, so children added to a new
                // definition are saved after the definition itself.
                if (this._UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId == null)
                {
                    this._UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId = new UserSignatureDefinitionSignatureCollection();
                    this._UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId.es.Connection.Name = this.es.Connection.Name;
                    base.SetPostSave("UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId", this._UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId);

                    // A new definition with no Id gets an empty collection and no foreign key
                    // hookup. In that case ApplyPostSaveKeys sets the key on added children at
                    // save time.
                    if (this.Id != null)
                    {
                        this._UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId.Query.Where(this._UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId.Query.UserSignatureDefinitionId == this.Id);
                        this._UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId.Query.Load();

                        // Auto-hookup Foreign Keys
                        this._UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId.fks.Add(UserSignatureDefinitionSignatureMetadata.ColumnNames.UserSignatureDefinitionId, this.Id);
                    }
                }

                return this._UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId;
            }

            set
            {
                // Only null is accepted. Assigning it drops the cached collection and its
                // post-save registration, so unsaved child changes no longer save with this
                // definition, and the next read reloads from the database.
                if (value != null)
                    throw new Exception("'value' Must be null");

                if (this._UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId != null)
                {
                    base.RemovePostSave("UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId");
                    this._UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId = null;
                    this.OnPropertyChanged("UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId");
                }
            }
        }

        [XmlIgnore]
        public User UpToUserByUserId
        {
            get
            {
                // With no UserId the getter returns null and retries on the next read. Otherwise a
                // User on the same named connection is registered for pre-save and loaded by Id,
                // and it is cached even if no row matches.
                if (this._UpToUserByUserId == null)
                {
                    if (this.UserId != null)
                    {
                        this._UpToUserByUserId = new User();
                        this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
                        base.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
                        this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
                        this._UpToUserByUserId.Query.Load();
                    }
                }
                return this._UpToUserByUserId;
            }
            set
            {
                this.RemovePreSave("UpToUserByUserId");

			    // Compared by reference before the change, so the event fires only when a
			    // different object, or null in place of a set user, is assigned.
			    bool changed = this._UpToUserByUserId != value;
				
                // Null clears UserId and the cached user. A user sets UserId from its Id at once
                // and is registered for pre-save.
                if (value == null)
			    {
				    this.UserId = null;
				    this._UpToUserByUserId = null;
			    }
                else
                {
                    this.UserId = value.Id;
                    this._UpToUserByUserId = value;
                    this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
                }

			    if (changed)
				    this.OnPropertyChanged("UpToUserByUserId");
            }
        }

        #endregion

        #region 'Many To Many' Related Entity

        #endregion

        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            // Exposes the child collection for hierarchical binding, with a blank signature as the
            // item template.
            props.Add(new esPropertyDescriptor(this, "UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId", typeof(UserSignatureDefinitionSignatureCollection), new UserSignatureDefinitionSignature()));


            return props;
        }


        #region Private Methods

        protected override void ApplyPreSaveKeys()
        {
            // Skipped for deleted rows. Otherwise the cached user's Id is written to UserId just
            // before the save.
            if (!this.es.IsDeleted && this._UpToUserByUserId != null)
            {
                this.UserId = this._UpToUserByUserId.Id;
            }
        }


        protected override void ApplyPostSaveKeys()
        {

            // Runs after the definition is saved, so this.Id is set even for a new definition.
            // Example: a new definition saved with two new signatures gives both of them its Id.
            if (this._UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId != null)
            {
                foreach (UserSignatureDefinitionSignature obj in this._UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId)
                {
                    // Only added children take the Id; existing children keep their current key.
                    if (obj.es.IsAdded)
                    {
                        obj.UserSignatureDefinitionId = this.Id;
                    }
                }
            }
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

        #endregion
	
		/// <summary>
		/// Initializes a new instance of the <see cref="UserSignatureDefinition"/> class.
		/// </summary>
		public UserSignatureDefinition()
		{
		}
	
		/// <summary>
		/// Initializes a new instance of the <see cref="UserSignatureDefinition"/> class.
		/// </summary>
		/// <param name="row">A <see cref="System.Data.DataRow"/> to pull this objects properties from.</param>
		public UserSignatureDefinition(System.Data.DataRow row) : base(row) {}	

        /// <summary>
        /// Used internally by the entity's DynamicQuery mechanism.
        /// </summary>
        protected override EntitySpaces.Interfaces.IMetadata Meta
        {
            get { return UserSignatureDefinitionMetadata.Meta(); }
        }

        /// <summary>
        /// Lazily creates and initializes the query shared with Query.
        /// </summary>
        override protected esUserSignatureDefinitionQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new UserSignatureDefinitionQuery();
                this.InitQuery(query);
            }

            return this.query;
        }
        
        /// <summary>
        /// Shared by GetDynamicQuery and Query, and by LoadByUserIdAndPrimaryKey, whose conditions
        /// stay on it until QueryReset.
        /// </summary>
        private UserSignatureDefinitionQuery query;
					
		[BrowsableAttribute( false )]
		public UserSignatureDefinitionQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserSignatureDefinitionQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Forgets the cached query so the next load has no earlier conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}


        /// <summary>
        /// Adopts the caller's query, initializes it and loads. Returns whether a row was found.
        /// </summary>
        public bool Load(UserSignatureDefinitionQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
    }
	
	
}
