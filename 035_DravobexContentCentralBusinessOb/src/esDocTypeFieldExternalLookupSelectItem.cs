/*
 * Abstract single-record entity over one data row that exposes typed properties, plus a text view
 * of them through the nested esStrings class. Loading by key uses either a dynamic query, which a
 * derived class supplies by overriding GetDynamicQuery, or the stored procedure named in
 * es.spLoadByPrimaryKey. The connection's SqlAccessType or the caller picks which one. Queries
 * wired through InitQuery send their results to OnQueryLoaded, which rejects more than one row.
 * Setters write to the row and raise PropertyChanged only when a value actually changes; changing
 * a foreign key also clears the cached related object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.ComponentModel;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldExternalLookupSelectItem : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic calls Where on the result, so a derived class
		/// must override this and return a query before dynamic SQL loading can work.
		/// </summary>
		protected virtual esDocTypeFieldExternalLookupSelectItemQuery GetDynamicQuery()
		{
			return null;
		}
		
	
		public esDocTypeFieldExternalLookupSelectItem(){}

	
		public esDocTypeFieldExternalLookupSelectItem(DataRow row)
			: base(row) {}
	

		
		/// <summary>
		/// DynamicSQL on the entity's connection builds a query; any other access type calls the
		/// stored procedure.
		/// </summary>
		virtual public bool LoadByPrimaryKey(Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Makes the same choice, but takes the access type from the caller instead of the
		/// connection.
		/// </summary>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		private bool LoadByPrimaryKeyDynamic(Guid id)
		{
			// Filters on Id equal to the key; the returned bool is whatever query.Load reports.
			esDocTypeFieldExternalLookupSelectItemQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(Guid id)
		{
			// The key is passed as a single parameter named "Id" to the procedure named in
			// es.spLoadByPrimaryKey.
			esParameters parms = new esParameters();
			parms.Add("Id", id);			
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}		
		
	#region Events

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises the event only when a handler is attached. Each property setter calls it after a
		/// successful change.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(this.PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}	
		
	#endregion
	
		/// <summary>
		/// Passes every key through SetProperty in the dictionary's enumeration order. A key that
		/// is not a string makes the foreach cast throw InvalidCastException.
		/// </summary>
		override public void SetProperties(IDictionary values)
		{			
			foreach(string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
				
		/// <summary>
		/// Calls AddNew first when there is no row, so a new entity can take values. Names found in
		/// the metadata are routed by value type. Names that are not in the metadata but are
		/// columns of the row's table are written raw, and any other name throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if(base.Row == null) base.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			
			if (col != null) 
			{
				// Null or text goes through the esStrings setters. For example, "7" for ItemOrder
				// becomes 7 and an empty string sets null, while text that is not a valid Guid or
				// Int32 throws FormatException.
				if (value == null || value.GetType().ToString() == "System.String") 
				{
					// Use the strongly typed property
					switch (name) 
					{
						case "Id": 
							 this.str.Id = (string)value;
							 break;

						case "DocTypeFieldExternalLookupId": 
							 this.str.DocTypeFieldExternalLookupId = (string)value;
							 break;

						case "DestinationDocTypeFieldId": 
							 this.str.DestinationDocTypeFieldId = (string)value;
							 break;

						case "ExternalValueColumn": 
							 this.str.ExternalValueColumn = (string)value;
							 break;

						case "ItemOrder": 
							 this.str.ItemOrder = (string)value;
							 break;

						case "Type": 
							 this.str.Type = (string)value;
							 break;

						case "StaticValue": 
							 this.str.StaticValue = (string)value;
							 break;
					}
				}
				else
				{
					// Non-string values are assigned only on an exact runtime type match. A long 7
					// for ItemOrder, or a Guid for ExternalValueColumn, is ignored without error.
					switch (name)
					{ 
					
						case "Id":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						
						case "DocTypeFieldExternalLookupId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldExternalLookupId = (System.Guid?)value;
							break;
						
						case "DestinationDocTypeFieldId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DestinationDocTypeFieldId = (System.Guid?)value;
							break;
						
						case "ItemOrder":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (System.Int32?)value;
							break;
						

						default:
							break;
					}
				}
			}
			else if (base.Row.Table.Columns.Contains(name))
			{
				base.Row[name] = value;
			}
			else
			{
				// Reached when the name is neither a metadata property nor a column of the row's
				// table.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}			
		}
		
		
		/// <summary>
		/// Each property reads and writes the row column named by the metadata constants. The
		/// setter raises PropertyChanged only when SetSystemGuid returns true.
		/// </summary>
		virtual public Guid? Id
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.Id, value))
					OnPropertyChanged(DocTypeFieldExternalLookupSelectItemMetadata.PropertyNames.Id);
			}
		}		
		
		virtual public Guid? DocTypeFieldExternalLookupId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.DocTypeFieldExternalLookupId);
			}
			
			set
			{
				// On a change, the cached lookup object is cleared so it no longer matches the old
				// key. Change events are then raised for both the navigation property and the key
				// itself.
				if(base.SetSystemGuid(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.DocTypeFieldExternalLookupId, value))
				{
					this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId = null;
					this.OnPropertyChanged("UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId");
					OnPropertyChanged(DocTypeFieldExternalLookupSelectItemMetadata.PropertyNames.DocTypeFieldExternalLookupId);
				}
			}
		}		
		
		virtual public Guid? DestinationDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.DestinationDocTypeFieldId);
			}
			
			set
			{
				// Same pattern for the destination field: clear the cached DocTypeField, then
				// notify for the navigation property and the key.
				if(base.SetSystemGuid(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.DestinationDocTypeFieldId, value))
				{
					this._UpToDocTypeFieldByDestinationDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDestinationDocTypeFieldId");
					OnPropertyChanged(DocTypeFieldExternalLookupSelectItemMetadata.PropertyNames.DestinationDocTypeFieldId);
				}
			}
		}		
		
		virtual public System.String ExternalValueColumn
		{
			get
			{
				return base.GetSystemString(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.ExternalValueColumn);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.ExternalValueColumn, value))
					OnPropertyChanged(DocTypeFieldExternalLookupSelectItemMetadata.PropertyNames.ExternalValueColumn);
			}
		}		
		
		virtual public System.Int32? ItemOrder
		{
			get
			{
				return base.GetSystemInt32(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.ItemOrder, value))
					OnPropertyChanged(DocTypeFieldExternalLookupSelectItemMetadata.PropertyNames.ItemOrder);
			}
		}		
		
		virtual public System.String Type
		{
			get
			{
				return base.GetSystemString(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.Type);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.Type, value))
					OnPropertyChanged(DocTypeFieldExternalLookupSelectItemMetadata.PropertyNames.Type);
			}
		}		
		
		virtual public System.String StaticValue
		{
			get
			{
				return base.GetSystemString(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.StaticValue);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.StaticValue, value))
					OnPropertyChanged(DocTypeFieldExternalLookupSelectItemMetadata.PropertyNames.StaticValue);
			}
		}		
		
		/// <summary>
		/// Cached related objects for the two foreign keys; the key setters reset them to null.
		/// </summary>
		[CLSCompliant(false)]
		internal protected DocTypeField _UpToDocTypeFieldByDestinationDocTypeFieldId;
		[CLSCompliant(false)]
		internal protected DocTypeFieldExternalLookup _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId;

		/// <summary>
		/// Created on first access. The backing field is NonSerialized, so it is null after
		/// deserialization and gets rebuilt here; Browsable(false) hides it from property grids.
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
		/// Getters turn null into String.Empty and format values with Convert.ToString. Setters
		/// turn null or empty text into null and parse anything else into the typed property, so
		/// the change notifications on those properties still fire.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esDocTypeFieldExternalLookupSelectItem entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// new Guid accepts standard layouts such as 32 hex digits with or without
					// hyphens; any other text throws FormatException.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
				
			public System.String DocTypeFieldExternalLookupId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldExternalLookupId;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocTypeFieldExternalLookupId = null;
					else
						entity.DocTypeFieldExternalLookupId = new System.Guid(value);
				}
			}
				
			public System.String DestinationDocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.DestinationDocTypeFieldId;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DestinationDocTypeFieldId = null;
					else
						entity.DestinationDocTypeFieldId = new System.Guid(value);
				}
			}
				
			public System.String ExternalValueColumn
			{
				get
				{
					System.String data = entity.ExternalValueColumn;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.ExternalValueColumn = null;
					else
						entity.ExternalValueColumn = Convert.ToString(value);
				}
			}
				
			public System.String ItemOrder
			{
				get
				{
					System.Int32? data = entity.ItemOrder;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 throws FormatException for non-numeric text and
					// OverflowException outside the Int32 range, for example "3000000000".
					if(value == null || value.Length == 0)
						entity.ItemOrder = null;
					else
						entity.ItemOrder = Convert.ToInt32(value);
				}
			}
				
			public System.String Type
			{
				get
				{
					System.String data = entity.Type;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Type = null;
					else
						entity.Type = Convert.ToString(value);
				}
			}
				
			public System.String StaticValue
			{
				get
				{
					System.String data = entity.StaticValue;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.StaticValue = null;
					else
						entity.StaticValue = Convert.ToString(value);
				}
			}
			

			private esDocTypeFieldExternalLookupSelectItem entity;
		}

		[NonSerialized]
		private esStrings esstrings = null;		

		
		#region Query Logic
		/// <summary>
		/// Sends the query's loaded table to OnQueryLoaded and gives the query this entity's
		/// connection. Call it on a query before that query loads into this entity.
		/// </summary>
		protected void InitQuery(esDocTypeFieldExternalLookupSelectItemQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;	
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool retVal = base.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeFieldExternalLookupSelectItem can only hold one record of data");
			}

			return retVal;
		}				
		#endregion
	}
}
