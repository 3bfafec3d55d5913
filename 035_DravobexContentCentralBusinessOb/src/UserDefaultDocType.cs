/*
 * Records, for each user and catalog pair, which document type is the default. SetDefaultDocType
 * inserts or updates: it loads the row for the pair, adds a new row when none is found, fills the
 * three ids and saves. Lazy link properties load the related document type and user on first read,
 * and ApplyPreSaveKeys copies their Ids into DocTypeId and UserId before a save. Query,
 * GetDynamicQuery and Load share one query object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserDefaultDocType : esUserDefaultDocType
	{
        public override void AddNew()
        {
            base.AddNew();

            // Overwrites whatever base.AddNew left in the three id columns, so a new row does not
            // start with null keys.
            this.UserId = System.Guid.Empty;
            this.CatalogId = System.Guid.Empty;
            this.DocTypeId = System.Guid.Empty;
        }

        public bool LoadByCatalog(System.Guid userId, System.Guid catalogId)
        {
            // Combines both conditions with And on the cached query. The result is true when the
            // load finds a row, and SetDefaultDocType uses that to choose between update and
            // insert.
            Query.Where(Query.And(
                Query.UserId.Equal(userId),
                Query.CatalogId.Equal(catalogId)));
            return Query.Load();
        }

        public static void SetDefaultDocType(System.Guid userId,
            System.Guid catalogId, System.Guid docTypeId)
        {
            UserDefaultDocType defaultDocType = new UserDefaultDocType();
            // Example: the first call for a user and catalog finds nothing, so it adds and saves a
            // new row. A second call with another docTypeId loads that row and saves it with the
            // new DocTypeId rather than adding a second row.
            if (!defaultDocType.LoadByCatalog(userId, catalogId)) defaultDocType.AddNew();
            // The ids are set on both paths, because a newly added row holds only the values
            // AddNew gave it.
            defaultDocType.UserId = userId;
            defaultDocType.CatalogId = catalogId;
            defaultDocType.DocTypeId = docTypeId;
            defaultDocType.Save();
        }

		[System.Xml.Serialization.XmlIgnore]
        public DocType UpToDocTypeByDocTypeId
        {
            get
            {
                // Loads only when nothing is cached and DocTypeId is not null. A cached entity is
                // returned as is, even if DocTypeId changed since it was loaded.
                if(_UpToDocTypeByDocTypeId == null)
                {
                    if (this.DocTypeId != null)
                    {
                        _UpToDocTypeByDocTypeId = new DocType();
                        _UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
                        _UpToDocTypeByDocTypeId.Query.Where(_UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
                        _UpToDocTypeByDocTypeId.Query.Load();
                    }
                }
                return _UpToDocTypeByDocTypeId;
            }
            set
            {
                this.RemovePreSave("UpToDocTypeByDocTypeId");
				
				// This is a reference comparison, so assigning the object already cached raises no
				// change event.
				bool changed = _UpToDocTypeByDocTypeId != value;

				if(value == null)
				{
					this.DocTypeId = null;
					this._UpToDocTypeByDocTypeId = null;
				}
				else
				{
					this.DocTypeId = value.Id;
					this._UpToDocTypeByDocTypeId = value;
					this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public User UpToUserByUserId
        {
            get
            {
                if(_UpToUserByUserId == null)
                {
                    if (this.UserId != null)
                    {
                        _UpToUserByUserId = new User();
                        _UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToUserByUserId", _UpToUserByUserId);
                        _UpToUserByUserId.Query.Where(_UpToUserByUserId.Query.Id == this.UserId);
                        _UpToUserByUserId.Query.Load();
                    }
                }
                return _UpToUserByUserId;
            }
            set
            {
                this.RemovePreSave("UpToUserByUserId");
				
				bool changed = _UpToUserByUserId != value;

				if(value == null)
				{
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", _UpToUserByUserId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToUserByUserId");
				}
            }
        }
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
		
		protected override void ApplyPreSaveKeys()
		{
			// Deleted rows keep their keys. Otherwise each cached related entity's current Id is
			// written back, so an Id it gets after being linked still reaches this row.
			if(!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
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
		
		#region Query Logic
		protected override IMetadata Meta
		{
			get
			{
				return UserDefaultDocTypeMetadata.Meta();
			}
		}		
		
		protected override esUserDefaultDocTypeQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new UserDefaultDocTypeQuery();
				this.InitQuery(query);
			}

			return this.query;
		}		
		
		UserDefaultDocTypeQuery query = null;

		[Browsable(false)]
		public UserDefaultDocTypeQuery Query
		{ 
			get
			{
				if (this.query == null)
				{
					this.query = new UserDefaultDocTypeQuery();
					this.InitQuery(query);
				}
			
				return this.query;
			}
		}	

		public void QueryReset()
		{
			query = null;
		}

		/// <summary>
		/// The caller's query replaces the cached one before initialization. Query then hands back
		/// that same object to run the load.
		/// </summary>
		public bool Load(UserDefaultDocTypeQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion

		
				

		public UserDefaultDocType()
		{
		}

		public UserDefaultDocType(DataRow row)
			: base(row)
		{
		}
	}
}
