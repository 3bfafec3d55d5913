/*
 * Holds one DocumentFolder record over the EntitySpaces esEntity base. Typed nullable properties
 * for the folder columns read and write the current DataRow and raise PropertyChanged when a value
 * actually changes. Primary-key loading uses either dynamic SQL through esDocumentFolderQuery or
 * the load-by-key stored procedure, and OnQueryLoaded takes in the result table and allows only
 * one row. SetProperty maps names to properties and sends text through the nested esStrings
 * parser. A change to DocTypeId clears the cached related DocType.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentFolder : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		public class ColumnNames : DocumentFolderMetadata.ColumnNames { }
		/// <summary>
		/// Cached related DocType; the DocTypeId setter resets it to null when that key actually
		/// changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId;
		/// <summary>
		/// Built lazily by str and not serialized, so it is recreated on the first read after
		/// deserialization.
		/// </summary>
		[NonSerialized]
		private esDocumentFolder.esStrings esstrings;
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		virtual protected esDocumentFolderQuery GetDynamicQuery()
		{
			// The base version returns no query, and LoadByPrimaryKeyDynamic calls Where on the
			// result, so dynamic loading needs an override that returns a query.
			return null;
		}
		
		public esDocumentFolder() : base()
		{
		}

		public esDocumentFolder(DataRow row) : base(row)
		{
		}
		
		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <overloads>
		/// Loads an entity by primary key in the default manner specified by the esDefault.SqlAccessType property.  To specify the 
		/// manner in which the procedure is accomplished, use the overload that takes the esSqlAccessType as a parameter.
		/// </overloads>
		/// <param name="id">PK value for DocumentFolder which to load</param>
		/// <returns>Success</returns>
		/// <seealso cref="esSqlAccessType"/>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// DynamicSQL on the connection selects the query path; any other access type calls the
			// stored procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <param name="sqlAccessType">The manner in which the stored procedure is accomplished, overriding the esDefault.SqlAccessType</param>
		/// <param name="id">PK value for DocumentFolder which to load</param>
		/// <returns>Success</returns>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity by primary key using Dynamic SQL
		/// </summary>
		/// <param name="id">PK value for DocumentFolder which to load</param>
		/// <returns>Success</returns>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocumentFolderQuery query = this.GetDynamicQuery();		
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// Loads an entity by primary key using the entity's load-by-primary-key stored procedure.
		/// </summary>
		/// <param name="id">PK value for DocumentFolder which to load</param>
		/// <returns>Success</returns>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			// The parameter name Id must match the stored procedure's parameter; the procedure
			// name comes from es.spLoadByPrimaryKey.
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		[field:NonSerializedAttribute]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if(this.PropertyChanged != null) this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		
		/// <summary>
		/// Keys are applied in enumeration order, and an unknown key throws after the earlier keys
		/// have already been set.
		/// </summary>
		override public void SetProperties( IDictionary values )
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		override public void SetProperty( string name, object value )
		{
			// Makes sure a row exists before the metadata lookup and the Row.Table fallback below.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Text goes through esStrings. "true" or "False" for Inherit parses through
				// Convert.ToBoolean, while "1" or "yes" throws FormatException. Null or empty text
				// stores null.
				if (value == null || value.GetType().ToString() == "System.String")
				{	
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;							
						case "DocFolder": this.str.DocFolder = (string)value; break;							
						case "FolderDepth": this.str.FolderDepth = (string)value; break;							
						case "Inherit": this.str.Inherit = (string)value; break;							
						case "DocTypeId": this.str.DocTypeId = (string)value; break;							
						case "HideIfNoViewPermission": this.str.HideIfNoViewPermission = (string)value; break;							
					}
				}
				else
				{			
					// Non-string values must match the column type name exactly. An Int64 for
					// FolderDepth, or any non-string value for DocFolder (which has no case here),
					// is ignored without error.
					switch (name)
					{
						case "Id":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
							
						case "FolderDepth":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.FolderDepth = (int?)value;
							break;
							
						case "Inherit":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Inherit = (bool?)value;
							break;
							
						case "DocTypeId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
							
						case "HideIfNoViewPermission":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.HideIfNoViewPermission = (bool?)value;
							break;
						
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
		      	// Columns that are in the table but missing from the metadata are written as
		      	// given, with no type check and no change event.
		      	this.Row[name] = value;  
			}
			else
			{
				// Unknown names throw rather than being dropped.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}	
		
		/// <summary>
		/// Maps to DocumentFolder.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				// Change notification fires only when the base setter returns true; every column
				// property in this class follows this pattern.
				if(base.SetSystemGuid("Id", value))
				{
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentFolder.DocFolder
		/// </summary>
		virtual public string DocFolder
		{
			get
			{
				return base.GetSystemString("DocFolder");
			}
			
			set
			{
				if(base.SetSystemString("DocFolder", value))
				{
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DocFolder"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentFolder.FolderDepth
		/// </summary>
		virtual public System.Int32? FolderDepth
		{
			get
			{
				return base.GetSystemInt32("FolderDepth");
			}
			
			set
			{
				if(base.SetSystemInt32("FolderDepth", value))
				{
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FolderDepth"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentFolder.Inherit
		/// </summary>
		virtual public System.Boolean? Inherit
		{
			get
			{
				return base.GetSystemBoolean("Inherit");
			}
			
			set
			{
				if(base.SetSystemBoolean("Inherit", value))
				{
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Inherit"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentFolder.DocTypeId
		/// </summary>
		virtual public System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid("DocTypeId");
			}
			
			set
			{
				if(base.SetSystemGuid("DocTypeId", value))
				{
					// The cached DocType is cleared before the events, and UpToDocTypeByDocTypeId
					// is announced before DocTypeId.
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DocTypeId"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentFolder.HideIfNoViewPermission
		/// </summary>
		virtual public System.Boolean? HideIfNoViewPermission
		{
			get
			{
				return base.GetSystemBoolean("HideIfNoViewPermission");
			}
			
			set
			{
				if(base.SetSystemBoolean("HideIfNoViewPermission", value))
				{
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("HideIfNoViewPermission"));
				}
			}
		}
		
		[Browsable(false)]
		public esDocumentFolder.esStrings str
		{
			get
			{
				// One helper per entity, created on first read; it reads and writes through this
				// entity rather than holding copies.
				if (esstrings == null)
				{
					esstrings = new esDocumentFolder.esStrings(this);
				}
				return esstrings;
			}
		}
		
		protected void InitQuery(esDocumentFolderQuery query)
		{
			// Routes the query's loaded table back into this entity and makes the query use this
			// entity's connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Populates first, then throws if more than one row arrived, so the entity already
			// holds the extra rows when the exception is raised.
			bool val = this.PopulateEntity(table);
			if (this.RowCount > 1)
				throw new Exception("esDocumentFolder can only hold one record of data");
			return val;
		}
		
		/// <summary>
		/// Text view over the typed properties: null becomes an empty string when read, and null or
		/// empty text becomes null when written.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esDocumentFolder entity)
			{
				this.entity = entity;
			}
			
			private esDocumentFolder entity;
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String DocFolder
			{
				get
				{
					System.String data = entity.DocFolder;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DocFolder = null;
					else
						entity.DocFolder = Convert.ToString(value);
				}
			}
			
			public System.String FolderDepth
			{
				get
				{
					System.Int32? data = entity.FolderDepth;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 throws for non-numeric text such as "two" and for values
					// outside the Int32 range.
					if (value == null || value.Length == 0)
						entity.FolderDepth = null;
					else
						entity.FolderDepth = Convert.ToInt32(value);
				}
			}
			
			public System.String Inherit
			{
				get
				{
					System.Boolean? data = entity.Inherit;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts only "True" or "False" in any letter case, with
					// surrounding whitespace allowed; anything else throws FormatException.
					if (value == null || value.Length == 0)
						entity.Inherit = null;
					else
						entity.Inherit = Convert.ToBoolean(value);
				}
			}
			
			public System.String DocTypeId
			{
				get
				{
					System.Guid? data = entity.DocTypeId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DocTypeId = null;
					else
						entity.DocTypeId = new System.Guid(value);
				}
			}
			
			public System.String HideIfNoViewPermission
			{
				get
				{
					System.Boolean? data = entity.HideIfNoViewPermission;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.HideIfNoViewPermission = null;
					else
						entity.HideIfNoViewPermission = Convert.ToBoolean(value);
				}
			}
			
			
		}
	}
}
