/*
 * CategoryLog entity over the EntitySpaces base esCategoryLog, linking to a parent Category and a
 * parent Log through CategoryID and LogID. Each parent property loads its row lazily from the key
 * and registers it with SetPreSave. Assigning a parent copies its key at once, and
 * ApplyPreSaveKeys copies the parent's key again before save, so a parent that gets its key only
 * on save still ends up in this row. GetHierarchicalProperties returns an empty list.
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
	public class CategoryLog : esCategoryLog
	{
		private CategoryLogQuery query;
		#region	XML Serialization	
		
		[XmlIgnore]
		public Category UpToCategoryByCategoryID
		{
			get
			{
				if(_UpToCategoryByCategoryID == null)
				{
					// With no CategoryID nothing is loaded and the getter returns null. The Load
					// result isn't checked, so a key matching no row returns the empty new
					// Category.
					if(this.CategoryID != null)
					{
						_UpToCategoryByCategoryID = new Category();
						_UpToCategoryByCategoryID.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToCategoryByCategoryID", _UpToCategoryByCategoryID);
						_UpToCategoryByCategoryID.Query.Where(_UpToCategoryByCategoryID.Query.CategoryID == this.CategoryID);
						_UpToCategoryByCategoryID.Query.Load();
					}
				}
				return _UpToCategoryByCategoryID;
			}
			
			set
			{
				// The old parent's pre-save entry is dropped first; a non-null value is registered
				// again below.
				this.RemovePreSave("UpToCategoryByCategoryID");
				// Reference comparison, so assigning the cached parent again raises no change
				// event.
				bool changed = this._UpToCategoryByCategoryID != value;

				
				if(value == null)
				{
					// Clearing the parent also clears the key; for example, a CategoryID of 7
					// becomes null.
					this.CategoryID = null;
					this._UpToCategoryByCategoryID = null;
				}
				else
				{
					this.CategoryID = value.CategoryID;
					this._UpToCategoryByCategoryID = value;
					this.SetPreSave("UpToCategoryByCategoryID", _UpToCategoryByCategoryID);
				}
				
				if (changed) this.OnPropertyChanged("UpToCategoryByCategoryID");
			}
		}
		
		[XmlIgnore]
		public Log UpToLogByLogID
		{
			get
			{
				if(_UpToLogByLogID == null)
				{
					// Same pattern as UpToCategoryByCategoryID, keyed on LogID.
					if(this.LogID != null)
					{
						_UpToLogByLogID = new Log();
						_UpToLogByLogID.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToLogByLogID", _UpToLogByLogID);
						_UpToLogByLogID.Query.Where(_UpToLogByLogID.Query.LogID == this.LogID);
						_UpToLogByLogID.Query.Load();
					}
				}
				return _UpToLogByLogID;
			}
			
			set
			{
				this.RemovePreSave("UpToLogByLogID");
				bool changed = this._UpToLogByLogID != value;

				
				if(value == null)
				{
					this.LogID = null;
					this._UpToLogByLogID = null;
				}
				else
				{
					this.LogID = value.LogID;
					this._UpToLogByLogID = value;
					this.SetPreSave("UpToLogByLogID", _UpToLogByLogID);
				}
				
				if (changed) this.OnPropertyChanged("UpToLogByLogID");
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
			// Deleted rows keep their keys. Otherwise a parent that is cached overrides whatever
			// CategoryID or LogID holds now.
			if(!this.es.IsDeleted && this._UpToCategoryByCategoryID != null)
			{
				this.CategoryID = this._UpToCategoryByCategoryID.CategoryID;
			}
			if(!this.es.IsDeleted && this._UpToLogByLogID != null)
			{
				this.LogID = this._UpToLogByLogID.LogID;
			}
		}

		protected override void ApplyPostSaveKeys()
		{
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}
		#endregion
	
	
		public CategoryLog()
		{
		}
		
		public CategoryLog (System.Data.DataRow row) : base(row)
		{
		}

		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return CategoryLogMetadata.Meta();
			}
		}
		
		protected override  esCategoryLogQuery GetDynamicQuery()
		{
			if(null == query)
			{
				query = new CategoryLogQuery();
				this.InitQuery(query);
			}
			return query;		
		}
		
		[BrowsableAttribute( false )]
		public CategoryLogQuery Query
		{
			get
			{
				if(null == query)
				{
					query = new CategoryLogQuery();
					this.InitQuery(query);
				}
				return query;
			}
		}
		
		public void QueryReset()
		{
			query = null;
		}
		

		public bool Load(CategoryLogQuery query)
		{
			this.query = query;
		
			this.InitQuery(this.query);

			return Query.Load();
		}
	}
}
