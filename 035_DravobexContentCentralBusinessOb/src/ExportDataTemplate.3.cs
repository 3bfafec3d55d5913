/*
 * Provides the base types for ExportDataTemplate rows in EntitySpaces: a typed collection, a
 * single-row entity and a query with one item per column. Loads run through a query whose
 * OnLoadDelegate is wired by InitQuery to fill the collection or entity. A primary-key load uses a
 * stored procedure instead when the connection is not set to dynamic SQL. Typed setters write the
 * row through the base SetSystem* methods and raise PropertyChanged only when those return true,
 * and foreign-key setters also drop the cached related object. The nested esStrings class converts
 * each column to and from text, and SetProperty routes text input through it.
 */
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esExportDataTemplateCollection : esEntityCollection
	{
		public esExportDataTemplateCollection()
		{  
		}
	
		protected override string GetCollectionName()
		{
			return "ExportDataTemplateCollection";
		}
	
		#region Protected - Array Hydration
		
		/// <summary>
		/// Wires the query so its loaded DataTable fills this collection, and gives it this
		/// collection's connection; this must happen before the query loads.
		/// </summary>
		protected void InitQuery(esExportDataTemplateQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Returns true when the load left at least one row and false on an empty result.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
        {
            this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
        }
	
		/// <summary>
		/// The query must be an esExportDataTemplateQuery; any other type becomes null through the
		/// as cast, and InitQuery then throws on the null reference.
		/// </summary>
		override protected void HookupQuery(esDynamicQuery query)
		{
            this.InitQuery(query as esExportDataTemplateQuery);
		}
		
		#endregion

		virtual public ExportDataTemplate DetachEntity(ExportDataTemplate entity)
		{
			// Typed wrapper over the base method; the as cast yields null for a result of another
			// type.
			return base.DetachEntity(entity) as ExportDataTemplate;
		}
		
		virtual public ExportDataTemplate AttachEntity(ExportDataTemplate entity)
		{
			return base.AttachEntity(entity) as ExportDataTemplate;
		}
		
		virtual public void Combine(ExportDataTemplateCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer to return the typed entity; an item of another type comes back as
		/// null.
		/// </summary>
		new public ExportDataTemplate this[int index]
		{
			get
			{
				return base[index] as ExportDataTemplate;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(ExportDataTemplate);
		}
	}
	
	
	[Serializable]
	abstract public class esExportDataTemplate : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, so the dynamic primary-key load depends on a derived class supplying
		/// a query.
		/// </summary>
		virtual protected esExportDataTemplateQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esExportDataTemplate()
		{
		}
		
		public esExportDataTemplate(DataRow row) : base(row)
		{
		}
		
	
		/// <summary>
		/// Chooses the load path from the connection's SqlAccessType: DynamicSQL builds a WHERE
		/// clause on Id, and any other value calls the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Makes the same choice, but the caller's access type takes precedence over the connection
		/// setting.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		#region Private Methods

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
        {
            esExportDataTemplateQuery query = this.GetDynamicQuery();
            query.Where(query.Id == id);
            return query.Load();
        }
		
		/// <summary>
		/// Passes the key as parameter "Id" to the procedure named in es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
        {
            esParameters parms = new esParameters();
            parms.Add("Id",id);
            return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
        }
	
		#endregion
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		#region Protected PropertyChanged Method
		
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion

		#region Protected Attributes
    
        /// <summary>
        /// These fields cache related objects. Each matching foreign-key setter clears its field,
        /// so a changed key is not paired with the old object.
        /// </summary>
        [CLSCompliant(false)]
        protected internal Catalog _UpToCatalogByCatalogId;
        [CLSCompliant(false)]
        protected internal DocType _UpToDocTypeByDocTypeId;
        [CLSCompliant(false)]
        protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend;
        [CLSCompliant(false)]
        protected internal ExportDataPath _UpToExportDataPathByExportDataPathId;
    
		#endregion	
				
		/// <summary>
		/// Applies each entry through SetProperty in the dictionary's order. Keys must be strings,
		/// because the foreach casts each key and throws InvalidCastException otherwise.
		/// </summary>
		public override void SetProperties(IDictionary values)
        {
            foreach (string propertyName in values.Keys)
            {
                this.SetProperty(propertyName, values[propertyName]);
            }
        }

        public override void SetProperty(string name, object value)
        {
			// Adds a new row first, so a fresh entity has somewhere to store the value.
			if (this.Row == null) this.AddNew();

            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
            {
				// Null and text values go through the esStrings converters, which parse them to
				// the column type. For example, SetProperty("TemplateType", "5") stores 5, and a
				// null value clears the column.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; 
							break;
						case "Name": this.str.Name = (string)value; 
							break;
						case "Description": this.str.Description = (string)value; 
							break;
						case "ExportDataPathId": this.str.ExportDataPathId = (string)value; 
							break;
						case "FileType": this.str.FileType = (string)value; 
							break;
						case "IncludeHeader": this.str.IncludeHeader = (string)value; 
							break;
						case "CatalogId": this.str.CatalogId = (string)value; 
							break;
						case "DocTypeId": this.str.DocTypeId = (string)value; 
							break;
						case "DocTypeFieldIdForFilenameAppend": this.str.DocTypeFieldIdForFilenameAppend = (string)value; 
							break;
						case "TemplateType": this.str.TemplateType = (string)value; 
							break;
						case "DataTargetSpecific": this.str.DataTargetSpecific = (string)value; 
							break;
					}
				}
				else
				{
					// Other values are applied only when their runtime type matches the column
					// type exactly. SetProperty("TemplateType", 5L) passes a System.Int64 and is
					// ignored without error. The string columns appear only in the text branch
					// above.
					switch (name)
					{
						case "Id":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "ExportDataPathId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ExportDataPathId = (System.Guid?)value;
							break;
						case "IncludeHeader":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IncludeHeader = (System.Boolean?)value;
							break;
						case "CatalogId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CatalogId = (System.Guid?)value;
							break;
						case "DocTypeId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
						case "DocTypeFieldIdForFilenameAppend":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldIdForFilenameAppend = (System.Guid?)value;
							break;
						case "TemplateType":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.TemplateType = (System.Int32?)value;
							break;
						default:
							break;
					}
				}
            }
            else if (this.Row.Table.Columns.Contains(name))
            {
                this.Row[name] = value;
            }
            else
            {
                // Names that are neither metadata properties nor table columns throw.
                throw new Exception("SetProperty Error: '" + name + "' not found");
            }
        }
		
		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				// PropertyChanged is raised only when SetSystemGuid returns true.
				if(base.SetSystemGuid("Id", value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
					}
				}
			}
		}
		
		public virtual System.String Name
		{
			get
			{
				return base.GetSystemString("Name");
			}
			
			set
			{
				if(base.SetSystemString("Name", value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Name"));
					}
				}
			}
		}
		
		public virtual System.String Description
		{
			get
			{
				return base.GetSystemString("Description");
			}
			
			set
			{
				if(base.SetSystemString("Description", value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Description"));
					}
				}
			}
		}
		
		public virtual System.Guid? ExportDataPathId
		{
			get
			{
				return base.GetSystemGuid("ExportDataPathId");
			}
			
			set
			{
				// When the key changes, the cached ExportDataPath is dropped. Listeners are told
				// about UpToExportDataPathByExportDataPathId first and then about
				// ExportDataPathId.
				if(base.SetSystemGuid("ExportDataPathId", value))
				{
					this._UpToExportDataPathByExportDataPathId = null;
					this.OnPropertyChanged("UpToExportDataPathByExportDataPathId");
				
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ExportDataPathId"));
					}
				}
			}
		}
		
		public virtual System.String FileType
		{
			get
			{
				return base.GetSystemString("FileType");
			}
			
			set
			{
				if(base.SetSystemString("FileType", value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FileType"));
					}
				}
			}
		}
		
		public virtual System.Boolean? IncludeHeader
		{
			get
			{
				return base.GetSystemBoolean("IncludeHeader");
			}
			
			set
			{
				if(base.SetSystemBoolean("IncludeHeader", value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IncludeHeader"));
					}
				}
			}
		}
		
		public virtual System.Guid? CatalogId
		{
			get
			{
				return base.GetSystemGuid("CatalogId");
			}
			
			set
			{
				// Follows the same pattern as ExportDataPathId: clear the cached Catalog, then
				// notify the related property and this one.
				if(base.SetSystemGuid("CatalogId", value))
				{
					this._UpToCatalogByCatalogId = null;
					this.OnPropertyChanged("UpToCatalogByCatalogId");
				
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CatalogId"));
					}
				}
			}
		}
		
		public virtual System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid("DocTypeId");
			}
			
			set
			{
				if(base.SetSystemGuid("DocTypeId", value))
				{
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
				
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DocTypeId"));
					}
				}
			}
		}
		
		public virtual System.Guid? DocTypeFieldIdForFilenameAppend
		{
			get
			{
				return base.GetSystemGuid("DocTypeFieldIdForFilenameAppend");
			}
			
			set
			{
				if(base.SetSystemGuid("DocTypeFieldIdForFilenameAppend", value))
				{
					this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend");
				
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DocTypeFieldIdForFilenameAppend"));
					}
				}
			}
		}
		
		public virtual System.Int32? TemplateType
		{
			get
			{
				return base.GetSystemInt32("TemplateType");
			}
			
			set
			{
				if(base.SetSystemInt32("TemplateType", value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("TemplateType"));
					}
				}
			}
		}
		
		public virtual System.String DataTargetSpecific
		{
			get
			{
				return base.GetSystemString("DataTargetSpecific");
			}
			
			set
			{
				if(base.SetSystemString("DataTargetSpecific", value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DataTargetSpecific"));
					}
				}
			}
		}
		
		/// <summary>
		/// The wrapper is created on first access and is not serialized, so after deserialization a
		/// new one is built on demand.
		/// </summary>
		[BrowsableAttribute( false )]			
		public esExportDataTemplate.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esExportDataTemplate.esStrings(this);
				}
				return esstrings;
			}
		}
		
		[NonSerialized]
		private esExportDataTemplate.esStrings esstrings;
		
		#region Protected - Array Hydration
		
		/// <summary>
		/// Entity counterpart of the collection wiring: query results fill this entity over its own
		/// connection.
		/// </summary>
		protected void InitQuery(esExportDataTemplateQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
        {
            // The row count is checked after populating, so a query that matches two or more rows
            // fills the entity and then throws.
            bool retVal = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esExportDataTemplate can only hold one record of data");
			}
			
			return retVal;
        }

		#endregion
		
		#region String Properties

		/// <summary>
		/// Gives a text view of the entity. Getters turn null into an empty string, so null and
		/// empty read the same. Setters turn null or empty text into null and parse any other text
		/// into the column type.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			private esExportDataTemplate entity;
			
			public esStrings(esExportDataTemplate entity)
			{
				this.entity = entity;
			}
				
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString on the Guid gives the default hyphenated 32-digit form.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
					{
						System.Guid _tmpVal;
						// new Guid(string) throws FormatException for text that is not a GUID, and
						// the property is then not assigned.
						_tmpVal = new System.Guid(value);
						
						entity.Id = _tmpVal;
					}				
				}					
			}
			
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Name = null;
					else
						entity.Name = System.Convert.ToString(value);
				}					
			}
			
			public System.String Description
			{
				get
				{
					System.String data = entity.Description;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Description = null;
					else
						entity.Description = System.Convert.ToString(value);
				}					
			}
			
			public System.String ExportDataPathId
			{
				get
				{
					System.Guid? data = entity.ExportDataPathId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.ExportDataPathId = null;
					else
					{
						System.Guid _tmpVal;
						_tmpVal = new System.Guid(value);
						
						entity.ExportDataPathId = _tmpVal;
					}				
				}					
			}
			
			public System.String FileType
			{
				get
				{
					System.String data = entity.FileType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.FileType = null;
					else
						entity.FileType = System.Convert.ToString(value);
				}					
			}
			
			public System.String IncludeHeader
			{
				get
				{
					System.Boolean? data = entity.IncludeHeader;
					// A stored true reads back as "True".
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.IncludeHeader = null;
					else
					{
						System.Boolean _tmpVal;
						// Convert.ToBoolean accepts "True" or "False" in any letter case, ignoring
						// surrounding whitespace, and throws FormatException for other text such
						// as "1".
						_tmpVal = System.Convert.ToBoolean(value);
						
						entity.IncludeHeader = _tmpVal;
					}				
				}					
			}
			
			public System.String CatalogId
			{
				get
				{
					System.Guid? data = entity.CatalogId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CatalogId = null;
					else
					{
						System.Guid _tmpVal;
						_tmpVal = new System.Guid(value);
						
						entity.CatalogId = _tmpVal;
					}				
				}					
			}
			
			public System.String DocTypeId
			{
				get
				{
					System.Guid? data = entity.DocTypeId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocTypeId = null;
					else
					{
						System.Guid _tmpVal;
						_tmpVal = new System.Guid(value);
						
						entity.DocTypeId = _tmpVal;
					}				
				}					
			}
			
			public System.String DocTypeFieldIdForFilenameAppend
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldIdForFilenameAppend;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocTypeFieldIdForFilenameAppend = null;
					else
					{
						System.Guid _tmpVal;
						_tmpVal = new System.Guid(value);
						
						entity.DocTypeFieldIdForFilenameAppend = _tmpVal;
					}				
				}					
			}
			
			public System.String TemplateType
			{
				get
				{
					System.Int32? data = entity.TemplateType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.TemplateType = null;
					else
					{
						System.Int32 _tmpVal;
						// Convert.ToInt32 throws FormatException on non-numeric text and
						// OverflowException outside the Int32 range, for example "3000000000".
						_tmpVal = System.Convert.ToInt32(value);
						
						entity.TemplateType = _tmpVal;
					}				
				}					
			}
			
			public System.String DataTargetSpecific
			{
				get
				{
					System.String data = entity.DataTargetSpecific;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DataTargetSpecific = null;
					else
						entity.DataTargetSpecific = System.Convert.ToString(value);
				}					
			}			
		}
		#endregion	
	}
	
	/// <summary>
	/// Column names here are written as literals, so each one must match the database column name
	/// exactly.
	/// </summary>
	[Serializable]
	abstract public class esExportDataTemplateQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return ExportDataTemplateMetadata.Meta(); }
		}
		
		/// <summary>
		/// Each access returns a new item bound to this query; LoadByPrimaryKeyDynamic compares
		/// this item with the key.
		/// </summary>
		public esQueryItem Id 
		{ 
			get { return new esQueryItem(this, "Id", esSystemType.Guid); } 
		} 
		
		public esQueryItem Name 
		{ 
			get { return new esQueryItem(this, "Name", esSystemType.String); } 
		} 
		
		public esQueryItem Description 
		{ 
			get { return new esQueryItem(this, "Description", esSystemType.String); } 
		} 
		
		public esQueryItem ExportDataPathId 
		{ 
			get { return new esQueryItem(this, "ExportDataPathId", esSystemType.Guid); } 
		} 
		
		public esQueryItem FileType 
		{ 
			get { return new esQueryItem(this, "FileType", esSystemType.String); } 
		} 
		
		public esQueryItem IncludeHeader 
		{ 
			get { return new esQueryItem(this, "IncludeHeader", esSystemType.Boolean); } 
		} 
		
		public esQueryItem CatalogId 
		{ 
			get { return new esQueryItem(this, "CatalogId", esSystemType.Guid); } 
		} 
		
		public esQueryItem DocTypeId 
		{ 
			get { return new esQueryItem(this, "DocTypeId", esSystemType.Guid); } 
		} 
		
		public esQueryItem DocTypeFieldIdForFilenameAppend 
		{ 
			get { return new esQueryItem(this, "DocTypeFieldIdForFilenameAppend", esSystemType.Guid); } 
		} 
		
		public esQueryItem TemplateType 
		{ 
			get { return new esQueryItem(this, "TemplateType", esSystemType.Int32); } 
		} 
		
		public esQueryItem DataTargetSpecific 
		{ 
			get { return new esQueryItem(this, "DataTargetSpecific", esSystemType.String); } 
		} 
		
	}
}
