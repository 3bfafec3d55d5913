/*
 * Holds one ExternalApplication record on top of an EntitySpaces esEntity row and exposes its
 * columns as typed properties that raise PropertyChanged when they change. LoadByPrimaryKey picks
 * either dynamic SQL or a stored procedure. The dynamic path takes its query from GetDynamicQuery,
 * and a query wired through InitQuery hands its result table to OnQueryLoaded, which fills the
 * entity and rejects more than one row. SetProperty and the nested esStrings class let callers set
 * any column from a string or a boxed value, with empty strings mapped to null. Changing CatalogId
 * or DocTypeId also drops the cached related Catalog or DocType.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esExternalApplication : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// The base returns null, and LoadByPrimaryKeyDynamic calls Where on the result straight
		/// away, so the dynamic load path works only when a subclass overrides this to return a
		/// query.
		/// </summary>
		protected virtual esExternalApplicationQuery GetDynamicQuery()
		{
			return null;
		}

		public esExternalApplication()
		{
		}
		
		public esExternalApplication(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Chooses the load path from the connection's configured SqlAccessType: DynamicSQL builds
		/// a WHERE query on Id, and any other value calls the stored procedure. It returns the load
		/// result of whichever path runs.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(base.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same as the overload above, but the caller's sqlAccessType replaces the connection
		/// setting for this one call.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esExternalApplicationQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// Passes the key as a parameter named Id to the stored procedure named by
		/// es.spLoadByPrimaryKey, loading through the entity itself rather than a query object.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged only when there are subscribers; each property setter calls it
		/// after a value actually changes.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(this.PropertyChanged != null) 
			{ 
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		/// <summary>
		/// Applies each key/value pair through SetProperty in the dictionary's enumeration order.
		/// Keys must be strings, and an unknown name throws partway through, leaving earlier values
		/// already set.
		/// </summary>
		override public void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		/// <summary>
		/// Creates a new row first if the entity has none, so setting a property on an empty entity
		/// starts a new record.
		/// </summary>
		override public void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the esStrings converters, so "" or null clears
				// a column and a Guid column parses its text. For example,
				// SetProperty("CatalogId", "") ends with CatalogId set to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string) value; break;							
						case "Name": this.str.Name = (string) value; break;							
						case "CatalogId": this.str.CatalogId = (string) value; break;							
						case "DocTypeId": this.str.DocTypeId = (string) value; break;							
						case "Path": this.str.Path = (string) value; break;							
						case "Arguments": this.str.Arguments = (string) value; break;							
						case "DoubleQuoteEscapeCharacter": this.str.DoubleQuoteEscapeCharacter = (string) value; break;							
					}
				}
				else
				{
					// Only the Guid columns accept a non-string value here, and only when it is
					// exactly a Guid. Any other type, or a non-string for Name, Path, Arguments or
					// DoubleQuoteEscapeCharacter, is ignored without error.
					switch (name)
					{
						case "Id":
						{
							if (value == null || value.GetType().ToString() == "System.Guid")
							    this.Id = (System.Nullable<System.Guid>) value;
							break;
						}
						case "CatalogId":
						{
							if (value == null || value.GetType().ToString() == "System.Guid")
							    this.CatalogId = (System.Nullable<System.Guid>) value;
							break;
						}
						case "DocTypeId":
						{
							if (value == null || value.GetType().ToString() == "System.Guid")
							    this.DocTypeId = (System.Nullable<System.Guid>) value;
							break;
						}
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A name with no column metadata that is still present in the row's table is
				// written to the row directly, without any PropertyChanged event.
				this.Row[name] = value;
			}
			else
			{
				// Names found in neither the metadata nor the row's table are rejected.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}								
		}	
		
		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(ExternalApplicationMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged fires only when SetSystemGuid returns true, so assigning the
				// current value again raises nothing.
				if(base.SetSystemGuid(ExternalApplicationMetadata.ColumnNames.Id, value))
					OnPropertyChanged(ExternalApplicationMetadata.PropertyNames.Id);
			}
		}		
		
		public virtual string Name
		{
			get
			{
				return base.GetSystemString(ExternalApplicationMetadata.ColumnNames.Name);
			}
			
			set
			{
				if(base.SetSystemString(ExternalApplicationMetadata.ColumnNames.Name, value))
					OnPropertyChanged(ExternalApplicationMetadata.PropertyNames.Name);
			}
		}		
		
		/// <summary>
		/// Cached related Catalog for the current CatalogId; the CatalogId setter clears it
		/// whenever the key changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected Catalog _UpToCatalogByCatalogId;
		public virtual System.Nullable<System.Guid> CatalogId
		{
			get
			{
				return base.GetSystemGuid(ExternalApplicationMetadata.ColumnNames.CatalogId);
			}
			
			set
			{
				// On a change, the cached Catalog is dropped and two notifications follow: one for
				// the related object and one for CatalogId itself.
				if(base.SetSystemGuid(ExternalApplicationMetadata.ColumnNames.CatalogId, value))
				{
					this._UpToCatalogByCatalogId = null;
					this.OnPropertyChanged("UpToCatalogByCatalogId");
					OnPropertyChanged(ExternalApplicationMetadata.PropertyNames.CatalogId);
				}
			}
		}
		
		[CLSCompliant(false)]
		internal protected DocType _UpToDocTypeByDocTypeId;
		public virtual System.Nullable<System.Guid> DocTypeId
		{
			get
			{
				return base.GetSystemGuid(ExternalApplicationMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				// Same pattern as CatalogId: a changed key clears the cached DocType and notifies
				// for both the related object and the key.
				if(base.SetSystemGuid(ExternalApplicationMetadata.ColumnNames.DocTypeId, value))
				{
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					OnPropertyChanged(ExternalApplicationMetadata.PropertyNames.DocTypeId);
				}
			}
		}		
		
		public virtual string Path
		{
			get
			{
				return base.GetSystemString(ExternalApplicationMetadata.ColumnNames.Path);
			}
			
			set
			{
				if(base.SetSystemString(ExternalApplicationMetadata.ColumnNames.Path, value))
					OnPropertyChanged(ExternalApplicationMetadata.PropertyNames.Path);
			}
		}		
		
		public virtual string Arguments
		{
			get
			{
				return base.GetSystemString(ExternalApplicationMetadata.ColumnNames.Arguments);
			}
			
			set
			{
				if(base.SetSystemString(ExternalApplicationMetadata.ColumnNames.Arguments, value))
					OnPropertyChanged(ExternalApplicationMetadata.PropertyNames.Arguments);
			}
		}		
		
		public virtual string DoubleQuoteEscapeCharacter
		{
			get
			{
				return base.GetSystemString(ExternalApplicationMetadata.ColumnNames.DoubleQuoteEscapeCharacter);
			}
			
			set
			{
				if(base.SetSystemString(ExternalApplicationMetadata.ColumnNames.DoubleQuoteEscapeCharacter, value))
					OnPropertyChanged(ExternalApplicationMetadata.PropertyNames.DoubleQuoteEscapeCharacter);
			}
		}		

		/// <summary>
		/// String view of every column, created on first use and then reused; hidden from property
		/// browsers.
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
		
		/// <summary>
		/// Not serialized, so after deserialization it is null and str builds a fresh one on next
		/// access.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		
		/// <summary>
		/// Routes a query's loaded table back to OnQueryLoaded and makes the query use this
		/// entity's connection, so loading the query fills this entity.
		/// </summary>
		protected void InitQuery(esExternalApplicationQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The rows are taken into the entity before the count is checked, so a result with two
			// or more rows throws after populating. Zero rows are allowed, and the PopulateEntity
			// result is returned.
			bool val = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esExternalApplication can only hold one record of data");
			}
            
            return val;
		}		
		
		/// <summary>
		/// Wraps an entity to read and write every column as text. Getters return String.Empty for
		/// null; setters turn null or "" into null and otherwise convert to the column type.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esExternalApplication entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data_Id = entity.Id;
					// Convert.ToString on the boxed Guid gives its default hyphenated text form.
					return data_Id == null ? System.String.Empty : System.Convert.ToString(data_Id);
				}
				
				set
				{
                    if(value == null || value.Length == 0)
                    {
                        entity.Id = null;
                    }
					else
                    {
					    // new Guid throws a FormatException for text that is not a valid Guid,
					    // leaving Id unchanged.
					    entity.Id = new Guid(value);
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
                    {
                        entity.Name = null;
                    }
					else
                    {
					    entity.Name = System.Convert.ToString(value);
                    }
				}
			}
				
			public System.String CatalogId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.CatalogId;
					return data == null ? System.String.Empty : System.Convert.ToString( data );
				}
				
				set
				{
                    if(value == null || value.Length == 0)
                    {
                        entity.CatalogId = null;
                    }
					else
                    {
					    // Same parsing as Id: malformed text throws before CatalogId is touched,
					    // so the cached Catalog is kept.
					    entity.CatalogId = new Guid(value);
                    }
				}
			}
				
			public System.String DocTypeId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeId;
					return data == null ? System.String.Empty : System.Convert.ToString( data );
				}
				
				set
				{
                    if(value == null || value.Length == 0)
                    {
                        entity.DocTypeId = null;
                    }
					else
                    {
					    entity.DocTypeId = new Guid(value);
                    }
				}
			}
				
			public System.String Path
			{
				get
				{
					System.String data = entity.Path;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
                    if(value == null || value.Length == 0)
                    {
                        entity.Path = null;
                    }
					else
                    {
					    entity.Path = System.Convert.ToString(value);
                    }
				}
			}
				
			public System.String Arguments
			{
				get
				{
					System.String data = entity.Arguments;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
                    if(value == null || value.Length == 0)
                    {
                        entity.Arguments = null;
                    }
					else
                    {
					    entity.Arguments = System.Convert.ToString(value);
                    }
				}
			}
				
			public System.String DoubleQuoteEscapeCharacter
			{
				get
				{
					System.String data = entity.DoubleQuoteEscapeCharacter;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
                    if(value == null || value.Length == 0)
                    {
                        entity.DoubleQuoteEscapeCharacter = null;
                    }
					else
                    {
					    entity.DoubleQuoteEscapeCharacter = System.Convert.ToString(value);
                    }
				}
			}
			

			private esExternalApplication entity;
		}
	}
}
