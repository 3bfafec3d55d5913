/*
 * Holds one DocType record as an EntitySpaces entity, with nullable typed properties that read and
 * write columns of the underlying DataRow and raise PropertyChanged when the base setter returns
 * true. Loading by primary key either runs the dynamic query supplied by GetDynamicQuery or calls
 * the stored procedure named by es.spLoadByPrimaryKey. InitQuery points a query's load callback at
 * OnQueryLoaded, which fills this entity and refuses more than one row. SetProperty assigns by
 * property name, sending strings and nulls through the nested esStrings wrappers, which parse text
 * into Guid or Boolean values and turn empty text into null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;



namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Base entity for a single DocType row; the public ColumnNames class reuses the column-name
	/// constants from DocTypeMetadata.
	/// </summary>
	[Serializable]
	abstract public class esDocType : esEntity, INotifyPropertyChanged
	{
		public class ColumnNames : DocTypeMetadata.ColumnNames { }
		/// <summary>
		/// Supplies the query used by the dynamic load path; this version returns null, so
		/// LoadByPrimaryKeyDynamic needs an override that returns a real query.
		/// </summary>
		virtual protected esDocTypeQuery GetDynamicQuery()
		{
			return null;
		}

		public
		esDocType()
		{
		}

		public
		esDocType(DataRow row)
			: base(row)
		{
		}

		#region LoadByPrimaryKey

		/// <summary>
		/// Chooses dynamic SQL or the stored procedure from the connection's configured
		/// SqlAccessType; any access type other than DynamicSQL takes the stored-procedure branch.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		/// <summary>
		/// Same as the other overload, but the caller picks the access type instead of the
		/// connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		/// <summary>
		/// Builds a WHERE Id = id filter on the query from GetDynamicQuery and returns whatever
		/// Load reports.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocTypeQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// Passes the key as a parameter named "Id" to the entity's primary-key stored procedure
		/// through the base Load.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#endregion
		
		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Does nothing when no handler is attached, because the event is checked for null before
		/// it is raised.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

        #endregion	

		#region SetProperties
		/// <summary>
		/// Calls SetProperty once per key, in the dictionary's enumeration order; a key that
		/// matches neither a mapped property nor a row column throws and stops the loop, leaving
		/// earlier keys already applied.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		#endregion

		#region SetProperty
		/// <summary>
		/// With no row yet, AddNew creates one first, so even a failed lookup leaves a new row
		/// behind.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();

			// A name with no column metadata is not rejected at once; it can still match a raw
			// column in the row's table further down.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			
			if (col != null)
			{
				// Nulls and strings take the string wrappers, so null or "" clears the value and
				// text is parsed. For example, "true" for EnableThumbnails passes through
				// Convert.ToBoolean and becomes true, while malformed Guid or Boolean text throws
				// FormatException.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
														case "Id": this.str.Id = (string) value; break;							case "CatalogId": this.str.CatalogId = (string) value; break;							case "Name": this.str.Name = (string) value; break;							case "Description": this.str.Description = (string) value; break;							case "FolderBuildingEnabled": this.str.FolderBuildingEnabled = (string) value; break;							case "FileBuildingEnabled": this.str.FileBuildingEnabled = (string) value; break;							case "FolderEmptyFieldText": this.str.FolderEmptyFieldText = (string) value; break;							case "FolderFileBuilderInvalidChar": this.str.FolderFileBuilderInvalidChar = (string) value; break;							case "NonQCardUser": this.str.NonQCardUser = (string) value; break;							case "AllowUserToBypassFolderFileBuilding": this.str.AllowUserToBypassFolderFileBuilding = (string) value; break;							case "EnableThumbnails": this.str.EnableThumbnails = (string) value; break;							case "RequireReasonForAccessInSearchAndFolderBrowser": this.str.RequireReasonForAccessInSearchAndFolderBrowser = (string) value; break;							case "AllowUserToBypassFolderFileBuildingForClipboardCut": this.str.AllowUserToBypassFolderFileBuildingForClipboardCut = (string) value; break;		
					}
				}
				else
				{
					// Typed values are stored only when their runtime type is exactly Guid or
					// Boolean; an int passed for EnableThumbnails is silently ignored. The string
					// properties have no case here, so a non-string value for them is dropped as
					// well.
					switch (name)
					{
												case "Id": if (value == null || value.GetType().ToString() == "System.Guid")
									this.Id = (System.Guid?) value;
								break;
														case "CatalogId": if (value == null || value.GetType().ToString() == "System.Guid")
									this.CatalogId = (System.Guid?) value;
								break;
														case "FolderBuildingEnabled": if (value == null || value.GetType().ToString() == "System.Boolean")
									this.FolderBuildingEnabled = (System.Boolean?) value;
								break;
														case "FileBuildingEnabled": if (value == null || value.GetType().ToString() == "System.Boolean")
									this.FileBuildingEnabled = (System.Boolean?) value;
								break;
														case "NonQCardUser": if (value == null || value.GetType().ToString() == "System.Guid")
									this.NonQCardUser = (System.Guid?) value;
								break;
														case "AllowUserToBypassFolderFileBuilding": if (value == null || value.GetType().ToString() == "System.Boolean")
									this.AllowUserToBypassFolderFileBuilding = (System.Boolean?) value;
								break;
														case "EnableThumbnails": if (value == null || value.GetType().ToString() == "System.Boolean")
									this.EnableThumbnails = (System.Boolean?) value;
								break;
														case "RequireReasonForAccessInSearchAndFolderBrowser": if (value == null || value.GetType().ToString() == "System.Boolean")
									this.RequireReasonForAccessInSearchAndFolderBrowser = (System.Boolean?) value;
								break;
														case "AllowUserToBypassFolderFileBuildingForClipboardCut": if (value == null || value.GetType().ToString() == "System.Boolean")
									this.AllowUserToBypassFolderFileBuildingForClipboardCut = (System.Boolean?) value;
								break;		
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Fallback for columns in the DataTable that have no property metadata, such as
				// extra columns loaded with the row; the value is written as is.
				this.Row[name] = value;
			}
			else
			{
				// Reached only when the name is neither a mapped property nor a column in the
				// row's table.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion
		
		#region Properties	
					
		/// <summary>
		/// Each property below is a thin view over the named row column; PropertyChanged fires only
		/// when the base Set call returns true.
		/// </summary>
		virtual public System.Guid? Id
		{
			get 
			{ 
				return base.GetSystemGuid("Id"); 
			}
			
			set
			{
				if(base.SetSystemGuid("Id", value))
				{
					OnPropertyChanged("Id");
				}
			}
		}

		virtual public System.Guid? CatalogId
		{
			get 
			{ 
				return base.GetSystemGuid("CatalogId"); 
			}
			
			set
			{
				if(base.SetSystemGuid("CatalogId", value))
				{
					// Clears the cached catalog object and announces it along with CatalogId, so
					// no object loaded for the old key stays attached after the key changes.
					this._UpToCatalogByCatalogId = null;
					this.OnPropertyChanged("UpToCatalogByCatalogId");
					OnPropertyChanged("CatalogId");
				}
			}
		}

		virtual public System.String Name
		{
			get 
			{ 
				return base.GetSystemString("Name"); 
			}
			
			set
			{
				if(base.SetSystemString("Name", value))
				{
					OnPropertyChanged("Name");
				}
			}
		}

		virtual public System.String Description
		{
			get 
			{ 
				return base.GetSystemString("Description"); 
			}
			
			set
			{
				if(base.SetSystemString("Description", value))
				{
					OnPropertyChanged("Description");
				}
			}
		}

		virtual public System.Boolean? FolderBuildingEnabled
		{
			get 
			{ 
				return base.GetSystemBoolean("FolderBuildingEnabled"); 
			}
			
			set
			{
				if(base.SetSystemBoolean("FolderBuildingEnabled", value))
				{
					OnPropertyChanged("FolderBuildingEnabled");
				}
			}
		}

		virtual public System.Boolean? FileBuildingEnabled
		{
			get 
			{ 
				return base.GetSystemBoolean("FileBuildingEnabled"); 
			}
			
			set
			{
				if(base.SetSystemBoolean("FileBuildingEnabled", value))
				{
					OnPropertyChanged("FileBuildingEnabled");
				}
			}
		}

		virtual public System.String FolderEmptyFieldText
		{
			get 
			{ 
				return base.GetSystemString("FolderEmptyFieldText"); 
			}
			
			set
			{
				if(base.SetSystemString("FolderEmptyFieldText", value))
				{
					OnPropertyChanged("FolderEmptyFieldText");
				}
			}
		}

		virtual public System.String FolderFileBuilderInvalidChar
		{
			get 
			{ 
				return base.GetSystemString("FolderFileBuilderInvalidChar"); 
			}
			
			set
			{
				if(base.SetSystemString("FolderFileBuilderInvalidChar", value))
				{
					OnPropertyChanged("FolderFileBuilderInvalidChar");
				}
			}
		}

		virtual public System.Guid? NonQCardUser
		{
			get 
			{ 
				return base.GetSystemGuid("NonQCardUser"); 
			}
			
			set
			{
				if(base.SetSystemGuid("NonQCardUser", value))
				{
					OnPropertyChanged("NonQCardUser");
				}
			}
		}

		virtual public System.Boolean? AllowUserToBypassFolderFileBuilding
		{
			get 
			{ 
				return base.GetSystemBoolean("AllowUserToBypassFolderFileBuilding"); 
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowUserToBypassFolderFileBuilding", value))
				{
					OnPropertyChanged("AllowUserToBypassFolderFileBuilding");
				}
			}
		}

		virtual public System.Boolean? EnableThumbnails
		{
			get 
			{ 
				return base.GetSystemBoolean("EnableThumbnails"); 
			}
			
			set
			{
				if(base.SetSystemBoolean("EnableThumbnails", value))
				{
					OnPropertyChanged("EnableThumbnails");
				}
			}
		}

		virtual public System.Boolean? RequireReasonForAccessInSearchAndFolderBrowser
		{
			get 
			{ 
				return base.GetSystemBoolean("RequireReasonForAccessInSearchAndFolderBrowser"); 
			}
			
			set
			{
				if(base.SetSystemBoolean("RequireReasonForAccessInSearchAndFolderBrowser", value))
				{
					OnPropertyChanged("RequireReasonForAccessInSearchAndFolderBrowser");
				}
			}
		}

		virtual public System.Boolean? AllowUserToBypassFolderFileBuildingForClipboardCut
		{
			get 
			{ 
				return base.GetSystemBoolean("AllowUserToBypassFolderFileBuildingForClipboardCut"); 
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowUserToBypassFolderFileBuildingForClipboardCut", value))
				{
					OnPropertyChanged("AllowUserToBypassFolderFileBuildingForClipboardCut");
				}
			}
		}

		/// <summary>
		/// Cached Catalog for the current CatalogId; the CatalogId setter resets it to null.
		/// </summary>
		[CLSCompliant(false)]
		internal protected Catalog _UpToCatalogByCatalogId;
		
		#endregion
	
		#region String Properties

		/// <summary>
		/// Created lazily on first access and hidden from property grids by
		/// BrowsableAttribute(false).
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				
				return esstrings;
			}
		}
		#endregion
	
		#region Protected Methods

		// This handles the case where a dynamic query is performed
		protected void InitQuery(esDocTypeQuery query)
		{
			// Routes the query's loaded DataTable into OnQueryLoaded and gives the query this
			// entity's connection, so the query runs on the same connection as the entity.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}	
		
		/// <summary>
		/// Populates the entity before counting rows, so when the query returns two or more rows
		/// the data is already loaded when the exception is thrown.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esDocType can only hold one record of data");
			}
			
			return val;
		}
		#endregion
		
		#region Private Members

		/// <summary>
		/// Not serialized, so after deserialization it is null and the str getter builds a new
		/// wrapper.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		#endregion
		
		#region String Properties
		
		/// <summary>
		/// String view of every column, bound to the entity passed in. Getters return String.Empty
		/// for null, and setters store null for null or empty input; otherwise they parse with new
		/// Guid(...) or Convert.ToBoolean, which throw FormatException on bad text.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esDocType entity)
			{
				this.entity = entity;
			}
			
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A Guid is rendered through Convert.ToString in its default hyphenated form;
					// a Boolean becomes "True" or "False".
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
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
						entity.CatalogId = new System.Guid(value);
				}
			}
				
			/// <summary>
			/// For string columns, "" and null both end up stored as null, so an empty string read
			/// back here also comes from a null column.
			/// </summary>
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
						entity.Name = Convert.ToString(value);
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
						entity.Description = Convert.ToString(value);
				}
			}
				
			public System.String FolderBuildingEnabled
			{
				get
				{
					System.Boolean? data = entity.FolderBuildingEnabled;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean takes "true" or "false" in any letter case, with
					// surrounding whitespace allowed; "1" or "yes" throws.
					if(value == null || value.Length == 0)
						entity.FolderBuildingEnabled = null;
					else
						entity.FolderBuildingEnabled = Convert.ToBoolean(value);
				}
			}
				
			public System.String FileBuildingEnabled
			{
				get
				{
					System.Boolean? data = entity.FileBuildingEnabled;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.FileBuildingEnabled = null;
					else
						entity.FileBuildingEnabled = Convert.ToBoolean(value);
				}
			}
				
			public System.String FolderEmptyFieldText
			{
				get
				{
					System.String data = entity.FolderEmptyFieldText;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.FolderEmptyFieldText = null;
					else
						entity.FolderEmptyFieldText = Convert.ToString(value);
				}
			}
				
			public System.String FolderFileBuilderInvalidChar
			{
				get
				{
					System.String data = entity.FolderFileBuilderInvalidChar;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.FolderFileBuilderInvalidChar = null;
					else
						entity.FolderFileBuilderInvalidChar = Convert.ToString(value);
				}
			}
				
			public System.String NonQCardUser
			{
				get
				{
					System.Guid? data = entity.NonQCardUser;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.NonQCardUser = null;
					else
						entity.NonQCardUser = new System.Guid(value);
				}
			}
				
			public System.String AllowUserToBypassFolderFileBuilding
			{
				get
				{
					System.Boolean? data = entity.AllowUserToBypassFolderFileBuilding;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowUserToBypassFolderFileBuilding = null;
					else
						entity.AllowUserToBypassFolderFileBuilding = Convert.ToBoolean(value);
				}
			}
				
			public System.String EnableThumbnails
			{
				get
				{
					System.Boolean? data = entity.EnableThumbnails;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.EnableThumbnails = null;
					else
						entity.EnableThumbnails = Convert.ToBoolean(value);
				}
			}
				
			public System.String RequireReasonForAccessInSearchAndFolderBrowser
			{
				get
				{
					System.Boolean? data = entity.RequireReasonForAccessInSearchAndFolderBrowser;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.RequireReasonForAccessInSearchAndFolderBrowser = null;
					else
						entity.RequireReasonForAccessInSearchAndFolderBrowser = Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowUserToBypassFolderFileBuildingForClipboardCut
			{
				get
				{
					System.Boolean? data = entity.AllowUserToBypassFolderFileBuildingForClipboardCut;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowUserToBypassFolderFileBuildingForClipboardCut = null;
					else
						entity.AllowUserToBypassFolderFileBuildingForClipboardCut = Convert.ToBoolean(value);
				}
			}
			

			/// <summary>
			/// Entity whose properties every wrapper reads and writes, set once in the constructor.
			/// </summary>
			private esDocType entity;
		}
		#endregion
		
	}
}
