/*
 * Entity over esDocTypeShortLinkSharePermission with a lazily loaded parent DocType and a helper
 * that loads this entity by DocTypeId. The parent is kept in its own _UpToDocType field and
 * registered with SetPreSave. ApplyPreSaveKeys copies the parent's Id into DocTypeId before save.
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
	public class DocTypeShortLinkSharePermission : esDocTypeShortLinkSharePermission
	{
		private DocType _UpToDocType;
		private DocTypeShortLinkSharePermissionQuery query;
		public bool LoadByDocTypeId(System.Guid docTypeId) 
		{
			// Works on the cached Query object; call QueryReset first for a query without earlier
			// conditions. Returns the result of Load.
			this.Query.Where(this.Query.DocTypeId.Equal(docTypeId));
			return this.Query.Load();
		}
		
		#region	XML Serialization	
		
		[XmlIgnore]
		public DocType UpToDocType
		{
			get
			{
				if(_UpToDocType == null)
				{
					// A null DocTypeId leaves the parent null. The Load result isn't checked, so
					// an unmatched Id still yields the new empty DocType.
					if(this.DocTypeId != null)
					{
						_UpToDocType = new DocType();
						_UpToDocType.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocType", _UpToDocType);
						_UpToDocType.Query.Where(_UpToDocType.Query.Id == this.DocTypeId);
						_UpToDocType.Query.Load();
					}
				}
				return _UpToDocType;
			}
			
			set
			{
				this.RemovePreSave("UpToDocType");
				
				// The setter never writes DocTypeId itself. A non-null parent's Id reaches
				// DocTypeId only in ApplyPreSaveKeys, and clearing leaves DocTypeId as it was.
				if(value == null)
				{
					this._UpToDocType = null;
				}
				else
				{
					this._UpToDocType = value;
					this.SetPreSave("UpToDocType", _UpToDocType);
				}
				
				// Raised on every assignment, even when the same instance or null is set again.
				this.OnPropertyChanged("UpToDocType");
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
			// Deleted rows are skipped so their key isn't rewritten.
			if(!this.es.IsDeleted && this._UpToDocType != null)
			{
				this.DocTypeId = this._UpToDocType.Id;
			}
		}

		protected override void ApplyPostSaveKeys()
		{
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}
		#endregion
	
	
		public DocTypeShortLinkSharePermission()
		{
		}
		
		public DocTypeShortLinkSharePermission (System.Data.DataRow row) : base(row)
		{
		}

		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return DocTypeShortLinkSharePermissionMetadata.Meta();
			}
		}
		
		protected override  esDocTypeShortLinkSharePermissionQuery GetDynamicQuery()
		{
			if(null == query)
			{
				query = new DocTypeShortLinkSharePermissionQuery();
				this.InitQuery(query);
			}
			return query;		
		}
		
		[BrowsableAttribute( false )]
		public DocTypeShortLinkSharePermissionQuery Query
		{
			get
			{
				if(null == query)
				{
					query = new DocTypeShortLinkSharePermissionQuery();
					this.InitQuery(query);
				}
				return query;
			}
		}
		
		public void QueryReset()
		{
			query = null;
		}
		

		public bool Load(DocTypeShortLinkSharePermissionQuery query)
		{
			this.query = query;
		
			this.InitQuery(this.query);

			return Query.Load();
		}
	}
}
