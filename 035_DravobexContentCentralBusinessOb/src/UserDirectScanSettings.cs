/*
 * Wraps one per-user row of direct-scan settings, keyed by the user Id. It offers helpers that
 * create the row on first access and that update or clear the scanner device fields, saving at
 * once. A lazily loaded User is registered for pre-save, and ApplyPreSaveKeys copies that user's
 * Id into UserId before the row is written. Loads go through one cached query object, which Query
 * and GetDynamicQuery share until QueryReset or Load replaces it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UserDirectScanSettings' table
	/// </summary>

	[Serializable]
	public class UserDirectScanSettings : esUserDirectScanSettings
	{
        /// <summary>
        /// Cached related user. It stays null until UpToUser is read while UserId is set, or until
        /// a user is assigned.
        /// </summary>
        private User _UpToUser;

        /// <summary>
        /// Shared by Query and GetDynamicQuery, so conditions added through Query stay in force for
        /// later loads until QueryReset clears them.
        /// </summary>
        private UserDirectScanSettingsQuery query;	
		
		/// <summary>
		/// Gets or creates settings record and returns it.
		/// </summary>
        public static UserDirectScanSettings GetOrCreateUserDirectScanSettings(Guid userId)
        {
            UserDirectScanSettings pRet = new UserDirectScanSettings();

            // The primary key is the user Id, so each user has at most one settings row. When no
            // row exists, one is inserted with only UserId set and saved, so the returned record
            // is already persisted.
            if (pRet.LoadByPrimaryKey(userId) == false)
            {
                pRet.AddNew();
                pRet.UserId = userId;
                pRet.Save();
            }

            return pRet;
        }

        /// <summary>
        /// Sets the source name on the record already held by this instance and saves at once, so
        /// call it on an instance from GetOrCreateUserDirectScanSettings or another load.
        /// </summary>
        public void SetDeviceSourceNameByUser(System.Guid userId, string deviceSourceName)
        {
            this.DeviceSourceName = deviceSourceName;
            this.Save();
        }

        /// <summary>
        /// Clears the five stored device capabilities to null and saves, leaving DeviceSourceName
        /// unchanged.
        /// </summary>
        public void ResetDeviceCapabilitiesSourceByUser(System.Guid userId)
        {
            this.DeviceResolution = null;
            this.DeviceSize = null;
            this.DevicePixelType = null;
            this.DeviceInputSource = null;
            this.DeviceDuplexType = null;
            this.Save();
        }

        #region Related Entities

        [XmlIgnore]
        public User UpToUser
        {
            get
            {
                // With no UserId nothing is loaded, null is returned and the next read tries
                // again. Otherwise a User is created on the same named connection, registered for
                // pre-save and loaded by Id. If no row matches, the empty User object is still
                // cached and returned.
                if (this._UpToUser == null)
                {
                    if (this.UserId != null)
                    {
                        this._UpToUser = new User();
                        this._UpToUser.es.Connection.Name = this.es.Connection.Name;
                        base.SetPreSave("UpToUser", this._UpToUser);
                        this._UpToUser.Query.Where(this._UpToUser.Query.Id == this.UserId);
                        this._UpToUser.Query.Load();
                    }
                }
                return this._UpToUser;
            }
            set
            {
                // The earlier pre-save registration is dropped first, so only the user now
                // assigned is handled before this entity saves. UserId is not changed here:
                // ApplyPreSaveKeys copies the new user's Id at save time, and assigning null
                // leaves UserId as it was.
                this.RemovePreSave("UpToUser");

                if (value == null)
                {
                    this._UpToUser = null;
                }
                else
                {
                    this._UpToUser = value;
                    this.SetPreSave("UpToUser", this._UpToUser);
                }

                // Raised on every assignment, even when the same user is set again.
                this.OnPropertyChanged("UpToUser");
            }
        }

        #endregion

        #region 'Many To Many' Related Entity
        #endregion

        /// <summary>
        /// No child collections, so hierarchical binding sees an empty list.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();


            return props;
        }


        #region Private Methods

        protected override void ApplyPreSaveKeys()
        {
            // Skipped for deleted rows. Otherwise the cached user's Id replaces whatever UserId
            // holds, which is how an assigned UpToUser reaches the row.
            if (!this.es.IsDeleted && this._UpToUser != null)
            {
                this.UserId = this._UpToUser.Id;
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
		/// Initializes a new instance of the <see cref="UserDirectScanSettings"/> class.
		/// </summary>
		public UserDirectScanSettings()
		{
		}
	
		/// <summary>
		/// Initializes a new instance of the <see cref="UserDirectScanSettings"/> class.
		/// </summary>
		/// <param name="row">A <see cref="System.Data.DataRow"/> to pull this objects properties from.</param>
		public UserDirectScanSettings(System.Data.DataRow row) : base(row) {}	

        /// <summary>
        /// Used internally by the entity's DynamicQuery mechanism.
        /// </summary>
        protected override EntitySpaces.Interfaces.IMetadata Meta
        {
            get { return UserDirectScanSettingsMetadata.Meta(); }
        }

        /// <summary>
        /// Lazily builds and initializes the same query object that Query returns.
        /// </summary>
        override protected esUserDirectScanSettingsQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new UserDirectScanSettingsQuery();
                this.InitQuery(query);
            }

            return this.query;
        }
        
        [BrowsableAttribute( false )]
        public UserDirectScanSettingsQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new UserDirectScanSettingsQuery();
                    this.InitQuery(query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// Drops the cached query, so the next access starts from a fresh one with no earlier Where
        /// conditions.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Adopts the caller's query as the cached one, initializes it for this entity and loads
        /// through it. Returns whether a row was found.
        /// </summary>
        public bool Load(UserDirectScanSettingsQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
    }
	
	
}
