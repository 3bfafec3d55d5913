/*
 * Defines an abstract single-record entity, built on the EntitySpaces esEntity base, for rows that
 * link a folder path to a catalog Guid under their own Guid key. Loading by key uses dynamic SQL
 * or a stored procedure, chosen by the connection or by the caller. A query from GetDynamicQuery,
 * once passed through InitQuery, hands its table to OnQueryLoaded, which fills the entity and
 * rejects a second row. The Id, Folder and CatalogId properties read and write the current row and
 * raise PropertyChanged when the base setter returns true. Changing CatalogId also drops the
 * cached related Catalog. SetProperty and esStrings accept values by name or as text.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCatalogFolderToCatalog : esEntity, INotifyPropertyChanged
	{
		public esCatalogFolderToCatalog()
		{
		}

		/// <summary>
		/// Starts from an existing DataRow, which the base constructor takes over.
		/// </summary>
		public esCatalogFolderToCatalog(DataRow row)
			: base(row)
		{
		}

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// When called raises the PropertyChanged event.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			// With no handlers attached, nothing is raised, but the property value still changes.
			if(PropertyChanged != null) {
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		/// <summary>
		/// Dynamically builds a where clause based on primary key values passed in then executes it.
		/// Then returns to the first record found, so keep unique primary keys in mind.
		/// Useful so you don't have to predefine indexers for your PK in the business layer.
		/// </summary>
		public virtual bool LoadByPrimaryKey(Guid id)
		{
			// The connection's access type decides; anything other than DynamicSQL goes to the
			// stored procedure.
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL) {
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else {
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		/// <summary>
		/// Dynamically builds a where clause based on primary key values passed in then executes it.
		/// Then returns to the first record found, so keep unique primary keys in mind.
		/// Useful so you don't have to predefine indexers for your PK in the business layer.
		/// </summary>
		/// <param name="sqlAccessType">Enum that indicates DynamicSQL or StoredProcedure.</param>
		/// <param name="id">Primary key Property id</param>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL) {
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else {
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		#region Query Logic
		private bool LoadByPrimaryKeyDynamic(Guid id)
		{
			esCatalogFolderToCatalogQuery query = this.GetDynamicQuery();
			// query.Id == id becomes the where condition, and the bool from Load is returned
			// unchanged.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(Guid id)
		{
			esParameters parms = new esParameters();
			// "Id" has to match the parameter of the procedure named by spLoadByPrimaryKey in the
			// metadata.
			parms.Add("Id", id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region esGetDynamicQuery
		/// <summary>
		/// Returns null in this class; the dynamic load depends on an override providing the query
		/// object.
		/// </summary>
		protected virtual esCatalogFolderToCatalogQuery GetDynamicQuery()
		{
			return null;
		}
		#endregion 
		
		#region esIQueryable Members

		#region Query Logic
		protected void InitQuery(esCatalogFolderToCatalogQuery query)
		{
			// After this, the query's loaded table goes to OnQueryLoaded, and the query runs on
			// this entity's connection.
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool result = this.PopulateEntity(table);
			// An entity holds one record; with several rows, the entity is populated first and
			// then this throws.
			if (this.RowCount > 1) throw new Exception("esCatalogFolderToCatalog can only hold one record of data");
			return result;
		}
		#endregion
		#endregion
		
		#region esDynamicSetProperty Method
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// The first SetProperty on an empty entity adds a new row for the setters to write
			// into.
			if (this.Row == null) this.AddNew();
		
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
		        // Folder has a case only in this branch, because its column is text; a non-string
		        // Folder value matches no case below and is ignored.
		        if (value == null || value.GetType() == typeof(System.String))
		        {
				    // Use the strongly typed property
					switch (name)
					{
						// For example, "" sets Id to null, while a string in the hyphenated Guid
						// form that str.Id returns is parsed back by new Guid.
						case "Id":			str.Id = (string)value; break; 
						case "Folder":	str.Folder = (string)value; break; 
						case "CatalogId":			str.CatalogId = (string)value; break; 
						default: break;
					}
		        }
		        else
		        {
				    // Use the strongly typed property
					switch (name)
					{
						case "Id":
							// Only a boxed Guid or null is applied; a value of any other type is
							// skipped without error.
							if (value == null || value.GetType() == typeof(System.Guid))
								this.Id = (System.Guid?)value;
							break; 
						case "CatalogId":
							if (value == null || value.GetType() == typeof(System.Guid))
								this.CatalogId = (System.Guid?)value;
							break; 
						default: break;
					}
		        }
		    }
		    else
		    {
		        // Falls back to the raw DataRow column when the name is not a mapped property.
		        if (this.Row.Table.Columns.Contains(name))
		            this.Row[name] = value;
		        else
		            throw new Exception("SetProperty Error: '" + name + "' not found");
		    }
		}
		#endregion
			
		#region Properties
	
		public virtual Guid? Id
		{
			get
			{
				return this.GetSystemGuid(CatalogFolderToCatalogMetadata.ColumnNames.Id);
			}
			
			set
			{
				    if (base.SetSystemGuid(CatalogFolderToCatalogMetadata.ColumnNames.Id, value))
				 {
				 	OnPropertyChanged("Id");
				 }
			}
		}
		
		public virtual string Folder
		{
			get
			{
				return this.GetSystemString(CatalogFolderToCatalogMetadata.ColumnNames.Folder);
			}
			
			set
			{
				    if (base.SetSystemString(CatalogFolderToCatalogMetadata.ColumnNames.Folder, value))
				 {
				 	OnPropertyChanged("Folder");
				 }
			}
		}
		
		public virtual Guid? CatalogId
		{
			get
			{
				return this.GetSystemGuid(CatalogFolderToCatalogMetadata.ColumnNames.CatalogId);
			}
			
			set
			{
				    if (base.SetSystemGuid(CatalogFolderToCatalogMetadata.ColumnNames.CatalogId, value))
				 {
				 	// When the key really changes, the Catalog cached for the old CatalogId is
				 	// discarded, and listeners hear about the relation before the key.
				 	this._UpToCatalogByCatalogId = null;
				 	OnPropertyChanged("UpToCatalogByCatalogId");
				 	OnPropertyChanged("CatalogId");
				 }
			}
		}
		/// <summary>
		/// Cache for the Catalog that CatalogId refers to; it is reset to null each time the
		/// CatalogId setter returns true.
		/// </summary>
		[CLSCompliant(false)]
		internal protected Catalog _UpToCatalogByCatalogId;
			
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// Built on first use; the field is NonSerialized, so it is recreated here after
				// deserialization.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		
		#endregion
		
		#region 
		
		#region String Properties

		/// <summary>
		/// All three accessors map null to String.Empty on read, and null or empty text to null on
		/// write.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esCatalogFolderToCatalog entity)
			{
				this.entity = entity;
			}
			
			public string Id
			{
				get
				{
					Guid? data = entity.Id;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Id = null; 
					else
						entity.Id = new Guid(value);
				}
			}
			
			public string Folder
			{
				get
				{
					string data = entity.Folder;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Folder = null; 
					else
						entity.Folder = Convert.ToString(value);
				}
			}
			
			public string CatalogId
			{
				get
				{
					Guid? data = entity.CatalogId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CatalogId = null; 
					else
						entity.CatalogId = new Guid(value);
				}
			}
			

			/// <summary>
			/// Owning entity; every accessor goes through its typed properties, so change
			/// notification still applies.
			/// </summary>
			private esCatalogFolderToCatalog entity;
		}
		#endregion
		
		[NonSerialized]
		private esCatalogFolderToCatalog.esStrings esstrings;
		#endregion
		
	}
}
