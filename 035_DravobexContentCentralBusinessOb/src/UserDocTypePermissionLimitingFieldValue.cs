/*
 * Wraps one stored limiting field value that belongs to a user through UserId. The
 * UpToUserByUserId setter writes UserId at once and registers the user for pre-save.
 * ApplyPreSaveKeys then copies that user's Id again just before a save. Loading goes through one
 * cached query, which Query and GetDynamicQuery share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UserDocTypePermissionLimitingFieldValue' table
	/// </summary>

	[Serializable]
	public class UserDocTypePermissionLimitingFieldValue : esUserDocTypePermissionLimitingFieldValue
	{
        #region Related Entities

        [XmlIgnore]
        public User UpToUserByUserId
        {
            get
            {
                // With no UserId the getter returns null and retries on the next read. Otherwise a
                // User on the same named connection is registered for pre-save and loaded by Id.
                // An empty User is kept even if no row matches.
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

			    // Compared by reference before any change, so the change event fires only when a
			    // different object, or null in place of a set user, is assigned.
			    bool changed = this._UpToUserByUserId != value;
				
                // Null clears both UserId and the cached user. A user sets UserId from its Id
                // immediately and is registered for pre-save.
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

        /// <summary>
        /// No child collections are exposed for hierarchical binding.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();


            return props;
        }


        #region Private Methods

        /// <summary>
        /// Not applied to deleted rows. Otherwise the cached user's Id is written to UserId, even
        /// if UserId was changed directly after the user was assigned.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            if (!this.es.IsDeleted && this._UpToUserByUserId != null)
            {
                this.UserId = this._UpToUserByUserId.Id;
            }
        }


        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

        #endregion
	
		/// <summary>
		/// Initializes a new instance of the <see cref="UserDocTypePermissionLimitingFieldValue"/> class.
		/// </summary>
		public UserDocTypePermissionLimitingFieldValue()
		{
		}
	
		/// <summary>
		/// Initializes a new instance of the <see cref="UserDocTypePermissionLimitingFieldValue"/> class.
		/// </summary>
		/// <param name="row">A <see cref="System.Data.DataRow"/> to pull this objects properties from.</param>
		public UserDocTypePermissionLimitingFieldValue(System.Data.DataRow row) : base(row) {}	

        /// <summary>
        /// Used internally by the entity's DynamicQuery mechanism.
        /// </summary>
        protected override EntitySpaces.Interfaces.IMetadata Meta
        {
            get { return UserDocTypePermissionLimitingFieldValueMetadata.Meta(); }
        }

        /// <summary>
        /// Lazily creates and initializes the query shared with the Query property.
        /// </summary>
        override protected esUserDocTypePermissionLimitingFieldValueQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new UserDocTypePermissionLimitingFieldValueQuery();
                this.InitQuery(query);
            }

            return this.query;
        }
        
        /// <summary>
        /// Shared by GetDynamicQuery and Query; Where conditions stay on it until QueryReset.
        /// </summary>
        private UserDocTypePermissionLimitingFieldValueQuery query;
					
		[BrowsableAttribute( false )]
		public UserDocTypePermissionLimitingFieldValueQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserDocTypePermissionLimitingFieldValueQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Drops the cached query, so the next use starts without earlier conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}


        /// <summary>
        /// Replaces the cached query with the caller's, initializes it and loads. Returns whether a
        /// row was found.
        /// </summary>
        public bool Load(UserDocTypePermissionLimitingFieldValueQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
    }
	
	
}
