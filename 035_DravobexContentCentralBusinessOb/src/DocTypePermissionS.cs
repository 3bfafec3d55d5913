/*
 * Entity over esDocTypePermissionS that ties a row to a DocType, a Group and a User through
 * DocTypeId, GroupId and UserId. Each parent property loads its row lazily by Id on first get,
 * shares this entity's connection name, and registers the row with SetPreSave. Assigning a parent
 * copies its Id at once and registers it again. ApplyPreSaveKeys copies each cached parent's Id
 * into the matching key before save unless the row is deleted. Query, GetDynamicQuery and Load
 * share one cached query object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypePermissionS : esDocTypePermissionS
	{
		private DocTypePermissionSQuery query;
		#region	XML Serialization	
		
		[XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
				// Loads only once: later changes to DocTypeId don't refresh the cached DocType,
				// and clearing the cache through the setter also sets DocTypeId to null.
				if(_UpToDocTypeByDocTypeId == null)
				{
					if(this.DocTypeId != null)
					{
						_UpToDocTypeByDocTypeId = new DocType();
						_UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
						_UpToDocTypeByDocTypeId.Query.Where(_UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
						// The Load result isn't checked; with no matching row the caller gets the
						// empty new DocType, not null.
						_UpToDocTypeByDocTypeId.Query.Load();
					}
				}
				return _UpToDocTypeByDocTypeId;
			}
			
			set
			{
				// The previous parent's pre-save entry is removed before the new value is handled,
				// so a null value leaves none registered.
				this.RemovePreSave("UpToDocTypeByDocTypeId");
				// Compared by reference. The change event fires only for a different instance, and
				// only after the key has been updated.
				bool changed = this._UpToDocTypeByDocTypeId != value;

				
				if(value == null)
				{
					this.DocTypeId = null;
					this._UpToDocTypeByDocTypeId = null;
				}
				else
				{
					// Copies the parent's current Id; if that Id is still unset, ApplyPreSaveKeys
					// copies it again before save.
					this.DocTypeId = value.Id;
					this._UpToDocTypeByDocTypeId = value;
					this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
				}
				
				if (changed) this.OnPropertyChanged("UpToDocTypeByDocTypeId");
			}
		}
		
		[XmlIgnore]
		public Group UpToGroupByGroupId
		{
			get
			{
				if(_UpToGroupByGroupId == null)
				{
					if(this.GroupId != null)
					{
						_UpToGroupByGroupId = new Group();
						_UpToGroupByGroupId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToGroupByGroupId", _UpToGroupByGroupId);
						_UpToGroupByGroupId.Query.Where(_UpToGroupByGroupId.Query.Id == this.GroupId);
						_UpToGroupByGroupId.Query.Load();
					}
				}
				return _UpToGroupByGroupId;
			}
			
			set
			{
				this.RemovePreSave("UpToGroupByGroupId");
				bool changed = this._UpToGroupByGroupId != value;

				
				if(value == null)
				{
					this.GroupId = null;
					this._UpToGroupByGroupId = null;
				}
				else
				{
					this.GroupId = value.Id;
					this._UpToGroupByGroupId = value;
					this.SetPreSave("UpToGroupByGroupId", _UpToGroupByGroupId);
				}
				
				if (changed) this.OnPropertyChanged("UpToGroupByGroupId");
			}
		}
		
		[XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				if(_UpToUserByUserId == null)
				{
					// Same lazy load as the other two parents, keyed on UserId against User.Id.
					if(this.UserId != null)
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
				bool changed = this._UpToUserByUserId != value;

				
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
				
				if (changed) this.OnPropertyChanged("UpToUserByUserId");
			}
		}
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			
			return props;
		}
		
		#endregion	
  		
		#region Foreign Keys
		protected override void ApplyPreSaveKeys()
		{
			// Runs for each of the three parents. A parent that was never read or assigned is null
			// here and leaves its key as it is.
			if(!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToGroupByGroupId != null)
			{
				this.GroupId = this._UpToGroupByGroupId.Id;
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
		#endregion
	
	
		public DocTypePermissionS()
		{
		}
		
		public DocTypePermissionS (System.Data.DataRow row) : base(row)
		{
		}

		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return DocTypePermissionSMetadata.Meta();
			}
		}
		
		protected override  esDocTypePermissionSQuery GetDynamicQuery()
		{
			if(null == query)
			{
				query = new DocTypePermissionSQuery();
				this.InitQuery(query);
			}
			return query;		
		}
		
		[BrowsableAttribute( false )]
		public DocTypePermissionSQuery Query
		{
			get
			{
				if(null == query)
				{
					query = new DocTypePermissionSQuery();
					this.InitQuery(query);
				}
				return query;
			}
		}
		
		public void QueryReset()
		{
			query = null;
		}
		

		/// <summary>
		/// The given query replaces the cached one, so later Query access returns it with its
		/// conditions.
		/// </summary>
		public bool Load(DocTypePermissionSQuery query)
		{
			this.query = query;
		
			this.InitQuery(this.query);

			return Query.Load();
		}
	}
}
