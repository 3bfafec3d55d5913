using System;
using System.Data;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using Dravobex.ContentCentral.BusinessObjects;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CatalogAdminMembership : esCatalogAdminMembership
	{
		private CatalogAdminMembershipQuery query;

		/// <summary>
		/// Rejects mutation of the catalog-admin membership rows of any service identity
		/// onto which an API connection has folded a background service account.
		/// </summary>
		public override void Save()
		{
			this.EnsureServiceIdentityRelationshipMutationAllowed();
			base.Save();
		}

		/// <summary>
		/// Throws when the current or original user of an added or modified row is a
		/// service identity backing an API connection. Unchanged and deleted rows pass.
		/// </summary>
		internal void EnsureServiceIdentityRelationshipMutationAllowed()
		{
			// Deleted rows pass, so removing a service identity's membership is never blocked
			// here.
			if (this.es.RowState == System.Data.DataRowState.Unchanged
				|| this.es.RowState == System.Data.DataRowState.Deleted)
			{
				return;
			}

			// A set, so a row whose current and original user are the same id asks about that id
			// once.
			System.Collections.Generic.HashSet<System.Guid> candidateUserIds = new System.Collections.Generic.HashSet<System.Guid>();
			if (this.UserId.HasValue) candidateUserIds.Add(this.UserId.Value);
			// Only a modified row has an original version; checking the old user too stops a row
			// from being moved off a service identity as well as onto one.
			if (this.es.RowState == System.Data.DataRowState.Modified)
			{
				object originalUserId = this.GetOriginalColumnValue("UserId", System.Data.DataRowVersion.Original);
				// A row added with a null user, or whose user was null before, has no original id
				// to check.
				if (originalUserId != null && originalUserId != System.DBNull.Value)
				{
					candidateUserIds.Add((System.Guid)originalUserId);
				}
			}

			Integration.CapturePoint.IntegrationClientManager connectionManager = new Integration.CapturePoint.IntegrationClientManager();
			// Any match among the candidate ids rejects the whole save before anything is written.
			if (connectionManager.GetBackingServiceUserIds(candidateUserIds).Count > 0)
			{
				throw new System.InvalidOperationException(
					"This account belongs to an API connection and cannot be edited. Manage or revoke the connection from Administration > API Connections.");
			}
		}
		/// <summary>
		/// This is designed to work with load - in other words, it will check for
		/// the user and the catalog, and if the record is there, load it and return true.
		/// If not, return false.
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="catalogId"></param>
		/// <returns></returns>
		public bool LoadByUserAndCatalog(System.Guid userId, System.Guid catalogId)
		{
			// Both conditions go into the query, so true means at least one row exists for exactly
			// this user and catalog.
			this.Query.Where(this.Query.And(this.Query.UserId.Equal(userId),
				this.Query.CatalogId.Equal(catalogId)));
			return this.Query.Load();
		}

		/// <summary>
		/// This static method determines whether a particular user has a particular
		/// catalog in their permission list.
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="catalogId"></param>
		/// <returns>True if this user has permission to the given catalog.</returns>
		public static bool UserHasPermissionToCatalog(System.Guid userId,
			System.Guid catalogId)
		{
			// A fresh entity each call, so this always queries the store and never reuses a loaded
			// row.
			CatalogAdminMembership cam = new CatalogAdminMembership();
			return cam.LoadByUserAndCatalog(userId, catalogId);
		}

		/// <summary>
		/// Returns an associated Catalog
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Catalog UpToCatalogByCatalogId
		{
			get
			{
				// Loads lazily and only once; after that the cached catalog is returned even if
				// CatalogId changes, until the setter replaces it.
				if(this._UpToCatalogByCatalogId == null && CatalogId != null)
				{
					this._UpToCatalogByCatalogId = new Catalog();
					this._UpToCatalogByCatalogId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToCatalogByCatalogId", this._UpToCatalogByCatalogId);
					this._UpToCatalogByCatalogId.Query.Where(this._UpToCatalogByCatalogId.Query.Id == this.CatalogId);
					this._UpToCatalogByCatalogId.Query.Load();
				}		
				return this._UpToCatalogByCatalogId;
			}
			
			set
			{
				// Dropping the old pre-save link first keeps a replaced catalog from writing its
				// key back at save time.
				this.RemovePreSave("UpToCatalogByCatalogId");
				
				bool changed = this._UpToCatalogByCatalogId != value;

				// Assigning null also clears CatalogId, so the row loses its catalog and not just
				// the cached object.
				if(value == null)
				{
					this.CatalogId = default(System.Guid?);
					this._UpToCatalogByCatalogId = null;
				}
				else
				{
					this.CatalogId = value.Id;
					this._UpToCatalogByCatalogId = value;
					this.SetPreSave("UpToCatalogByCatalogId", this._UpToCatalogByCatalogId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToCatalogByCatalogId");
				}
			}
		}
		
		/// <summary>
		/// Returns an associated User
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				// Same lazy, load-once caching as the catalog property, keyed on UserId.
				if(this._UpToUserByUserId == null && UserId != null)
				{
					this._UpToUserByUserId = new User();
					this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
					this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
					this._UpToUserByUserId.Query.Load();
				}		
				return this._UpToUserByUserId;
			}
			
			set
			{
				this.RemovePreSave("UpToUserByUserId");
				
				bool changed = this._UpToUserByUserId != value;

				if(value == null)
				{
					this.UserId = default(System.Guid?);
					this._UpToUserByUserId = null;
				}
				else
				{
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToUserByUserId");
				}
			}
		}
		

		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();

			return props;
		}		
		
	
		protected override void ApplyPreSaveKeys() 
		{
			// Copies keys from attached parents just before save, so a parent saved in the same
			// pass supplies its id; deleted rows keep their keys.
			if(!this.es.IsDeleted && this._UpToCatalogByCatalogId != null)
			{
				this.CatalogId = this._UpToCatalogByCatalogId.Id;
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

		public CatalogAdminMembership()
		{
		}

		public CatalogAdminMembership(DataRow row)
			: base(row)
		{
		}

		protected override IMetadata Meta
		{
			get{ return CatalogAdminMembershipMetadata.Meta(); }
		}

		protected override esCatalogAdminMembershipQuery GetDynamicQuery()
		{
			if (null == this.query)
			{
				this.query = new CatalogAdminMembershipQuery();
				this.InitQuery(query);
			}
			return query;
		}

		#region Query Logic

		[System.ComponentModel.Browsable(false)]
		public CatalogAdminMembershipQuery Query
		{
			get
			{
				if (null == this.query)
				{
					this.query = new CatalogAdminMembershipQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(CatalogAdminMembershipQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}
