/*
 * Base entity for one grid-results field record, exposing sixteen typed columns over a single data
 * row. Reads and writes go through the base class's typed get/set helpers, and each setter raises
 * PropertyChanged only when its helper returns true. The UserId and DocumentFolderId setters also
 * clear a cached related object. Loading by key uses either dynamic SQL or a stored procedure, and
 * InitQuery wires a query's load callback to OnQueryLoaded, which rejects more than one row.
 * SetProperty and the nested esStrings wrapper let callers assign any column from text, which is
 * parsed into the column's type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using System.ComponentModel;


using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.NetExt;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects 
{
	[Serializable]
	abstract public class esGridResultsField : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Inherits the metadata's column-name members so they can also be reached through this
		/// entity type.
		/// </summary>
		public class ColumnNames : GridResultsFieldMetadata.ColumnNames { }
		/// <summary>
		/// Returns null here, but LoadByPrimaryKeyDynamic dereferences the result, so the dynamic
		/// load path depends on a subclass override that returns a query.
		/// </summary>
		protected virtual esGridResultsFieldQuery GetDynamicQuery()
		{
			return null;
		}
	
		public esGridResultsField()
		{
		}
		
		/// <summary>
		/// Wraps an existing DataRow through the base constructor instead of starting with no row.
		/// </summary>
		public esGridResultsField(DataRow row) : base(row)
		{
		}
		
		/// <summary>
		/// Picks the load path from the connection's configured SQL access type. Dynamic SQL builds
		/// a Where on Id, and any other access type calls the load-by-key stored procedure. Returns
		/// that load's result.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{

			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Works like the one-argument overload, except the caller fixes the access type and the
		/// connection's setting is ignored.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// If this query was prepared by InitQuery, Load hands the table to OnQueryLoaded, so
			// an Id that matches more than one row throws instead of returning.
			esGridResultsFieldQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
            // The parameter name "Id" must match the stored procedure's parameter, and the
            // procedure name comes from es.spLoadByPrimaryKey.
            esParameters parms = new esParameters();
			parms.Add("Id",id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// The field target puts NonSerialized on the event's backing delegate, so subscribers are
		/// not carried along when the entity is serialized, and the event starts with none after
		/// deserialization.
		/// </summary>
		[field:NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises PropertyChanged with the given name and does nothing when there are no
		/// subscribers. Setters call it only after the base setter reports a change.
		/// </summary>
		protected void OnPropertyChanged( string propertyName )
		{
			if( PropertyChanged != null )
			{
				PropertyChanged(this, new PropertyChangedEventArgs( propertyName ) );
			}
		}

		#endregion

		#region SetProperties Methods

		/// <summary>
		/// Applies each dictionary key through SetProperty in enumeration order. An unknown name
		/// therefore throws partway through and leaves the earlier keys already assigned.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach(string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}


		/// <summary>
		/// Assigns one column by property name. If the entity has no row yet, AddNew creates one
		/// first.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if(this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values take the text route through esStrings, which parses into
				// the column type. For example, SetProperty("FieldOrder", "7") ends as FieldOrder
				// = 7, and null clears the column. A name found in metadata but missing from the
				// switch is ignored.
				if ((value == null || value.GetType().ToString() == "System.String")) 
				{
					switch (name)
					{
						case "Id": this.str.Id = (string) value; break;							
						case "UserId": this.str.UserId = (string) value; break;							
						case "GridType": this.str.GridType = (string) value; break;							
						case "DocumentFolderId": this.str.DocumentFolderId = (string) value; break;							
						case "FieldOrder": this.str.FieldOrder = (string) value; break;							
						case "SortIndex": this.str.SortIndex = (string) value; break;							
						case "SortOrder": this.str.SortOrder = (string) value; break;							
						case "GridColumnKey": this.str.GridColumnKey = (string) value; break;							
						case "FieldType": this.str.FieldType = (string) value; break;							
						case "DisplayInGrid": this.str.DisplayInGrid = (string) value; break;							
						case "IsGroupBy": this.str.IsGroupBy = (string) value; break;							
						case "IsFiltered": this.str.IsFiltered = (string) value; break;							
						case "FilterCondition": this.str.FilterCondition = (string) value; break;							
						case "FilterText": this.str.FilterText = (string) value; break;							
						case "FilterNumeric": this.str.FilterNumeric = (string) value; break;							
						case "FilterDate": this.str.FilterDate = (string) value; break;							
					}
				}
				else
				{
					// Typed values are assigned only when the runtime type name matches exactly
					// and are otherwise skipped silently. SetProperty("FieldOrder", 7L) passes a
					// System.Int64 and changes nothing. String columns have no case here, so a
					// non-string value for them is ignored too.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						
						case "UserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
							break;
						
						case "DocumentFolderId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentFolderId = (System.Guid?)value;
							break;
						
						case "FieldOrder":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.FieldOrder = (System.Int32?)value;
							break;
						
						case "SortIndex":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.SortIndex = (System.Int32?)value;
							break;
						
						case "DisplayInGrid":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.DisplayInGrid = (System.Boolean?)value;
							break;
						
						case "IsGroupBy":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IsGroupBy = (System.Boolean?)value;
							break;
						
						case "IsFiltered":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IsFiltered = (System.Boolean?)value;
							break;
						
						case "FilterNumeric":
							if (value == null || value.GetType().ToString() == "System.Decimal")
								this.FilterNumeric = (System.Decimal?)value;
							break;
						
						case "FilterDate":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.FilterDate = (System.DateTime?)value;
							break;
				
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Names missing from the metadata but present as columns in the underlying table
				// are written raw to the row, bypassing the typed setters and change notification.
				this.Row[name] = value;
			}
			else
			{
				// Any other name throws, so a misspelled property name surfaces instead of being
				// lost.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		/// <summary>
		/// Nullable key column read and written through the base Guid helpers. Change notification
		/// fires only when SetSystemGuid returns true.
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(GridResultsFieldMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(GridResultsFieldMetadata.ColumnNames.Id, value))
				{
					this.OnPropertyChanged("Id");
				}
			}
		}
		
		virtual public System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(GridResultsFieldMetadata.ColumnNames.UserId);
			}
			
			// On a change, the cached related User is cleared and listeners hear about both the
			// navigation property and UserId, so bindings on either one refresh.
			set
			{
				if(base.SetSystemGuid(GridResultsFieldMetadata.ColumnNames.UserId, value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					this.OnPropertyChanged("UserId");
				}
			}
		}
		
		virtual public System.String GridType
		{
			get
			{
				return base.GetSystemString(GridResultsFieldMetadata.ColumnNames.GridType);
			}
			
			set
			{
				if(base.SetSystemString(GridResultsFieldMetadata.ColumnNames.GridType, value))
				{
					this.OnPropertyChanged("GridType");
				}
			}
		}
		
		virtual public System.Guid? DocumentFolderId
		{
			get
			{
				return base.GetSystemGuid(GridResultsFieldMetadata.ColumnNames.DocumentFolderId);
			}
			
			// Follows the same pattern as UserId: a new folder key clears the cached
			// DocumentFolder and notifies both names.
			set
			{
				if(base.SetSystemGuid(GridResultsFieldMetadata.ColumnNames.DocumentFolderId, value))
				{
					this._UpToDocumentFolderByDocumentFolderId = null;
					this.OnPropertyChanged("UpToDocumentFolderByDocumentFolderId");
					this.OnPropertyChanged("DocumentFolderId");
				}
			}
		}
		
		virtual public System.Int32? FieldOrder
		{
			get
			{
				return base.GetSystemInt32(GridResultsFieldMetadata.ColumnNames.FieldOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(GridResultsFieldMetadata.ColumnNames.FieldOrder, value))
				{
					this.OnPropertyChanged("FieldOrder");
				}
			}
		}
		
		virtual public System.Int32? SortIndex
		{
			get
			{
				return base.GetSystemInt32(GridResultsFieldMetadata.ColumnNames.SortIndex);
			}
			
			set
			{
				if(base.SetSystemInt32(GridResultsFieldMetadata.ColumnNames.SortIndex, value))
				{
					this.OnPropertyChanged("SortIndex");
				}
			}
		}
		
		virtual public System.String SortOrder
		{
			get
			{
				return base.GetSystemString(GridResultsFieldMetadata.ColumnNames.SortOrder);
			}
			
			set
			{
				if(base.SetSystemString(GridResultsFieldMetadata.ColumnNames.SortOrder, value))
				{
					this.OnPropertyChanged("SortOrder");
				}
			}
		}
		
		virtual public System.String GridColumnKey
		{
			get
			{
				return base.GetSystemString(GridResultsFieldMetadata.ColumnNames.GridColumnKey);
			}
			
			set
			{
				if(base.SetSystemString(GridResultsFieldMetadata.ColumnNames.GridColumnKey, value))
				{
					this.OnPropertyChanged("GridColumnKey");
				}
			}
		}
		
		virtual public System.String FieldType
		{
			get
			{
				return base.GetSystemString(GridResultsFieldMetadata.ColumnNames.FieldType);
			}
			
			set
			{
				if(base.SetSystemString(GridResultsFieldMetadata.ColumnNames.FieldType, value))
				{
					this.OnPropertyChanged("FieldType");
				}
			}
		}
		
		virtual public System.Boolean? DisplayInGrid
		{
			get
			{
				return base.GetSystemBoolean(GridResultsFieldMetadata.ColumnNames.DisplayInGrid);
			}
			
			set
			{
				if(base.SetSystemBoolean(GridResultsFieldMetadata.ColumnNames.DisplayInGrid, value))
				{
					this.OnPropertyChanged("DisplayInGrid");
				}
			}
		}
		
		virtual public System.Boolean? IsGroupBy
		{
			get
			{
				return base.GetSystemBoolean(GridResultsFieldMetadata.ColumnNames.IsGroupBy);
			}
			
			set
			{
				if(base.SetSystemBoolean(GridResultsFieldMetadata.ColumnNames.IsGroupBy, value))
				{
					this.OnPropertyChanged("IsGroupBy");
				}
			}
		}
		
		virtual public System.Boolean? IsFiltered
		{
			get
			{
				return base.GetSystemBoolean(GridResultsFieldMetadata.ColumnNames.IsFiltered);
			}
			
			set
			{
				if(base.SetSystemBoolean(GridResultsFieldMetadata.ColumnNames.IsFiltered, value))
				{
					this.OnPropertyChanged("IsFiltered");
				}
			}
		}
		
		virtual public System.String FilterCondition
		{
			get
			{
				return base.GetSystemString(GridResultsFieldMetadata.ColumnNames.FilterCondition);
			}
			
			set
			{
				if(base.SetSystemString(GridResultsFieldMetadata.ColumnNames.FilterCondition, value))
				{
					this.OnPropertyChanged("FilterCondition");
				}
			}
		}
		
		virtual public System.String FilterText
		{
			get
			{
				return base.GetSystemString(GridResultsFieldMetadata.ColumnNames.FilterText);
			}
			
			set
			{
				if(base.SetSystemString(GridResultsFieldMetadata.ColumnNames.FilterText, value))
				{
					this.OnPropertyChanged("FilterText");
				}
			}
		}
		
		/// <summary>
		/// Stored and read as a decimal through the base helpers, and esStrings parses its text
		/// with Convert.ToDecimal.
		/// </summary>
		virtual public System.Decimal? FilterNumeric
		{
			get
			{
				return base.GetSystemDecimal(GridResultsFieldMetadata.ColumnNames.FilterNumeric);
			}
			
			set
			{
				if(base.SetSystemDecimal(GridResultsFieldMetadata.ColumnNames.FilterNumeric, value))
				{
					this.OnPropertyChanged("FilterNumeric");
				}
			}
		}
		
		virtual public System.DateTime? FilterDate
		{
			get
			{
				return base.GetSystemDateTime(GridResultsFieldMetadata.ColumnNames.FilterDate);
			}
			
			set
			{
				if(base.SetSystemDateTime(GridResultsFieldMetadata.ColumnNames.FilterDate, value))
				{
					this.OnPropertyChanged("FilterDate");
				}
			}
		}
		
		/// <summary>
		/// Cached related objects, which the UserId and DocumentFolderId setters clear when their
		/// key changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocumentFolder _UpToDocumentFolderByDocumentFolderId;
		[CLSCompliant(false)]
		protected internal User _UpToUserByUserId;
		#endregion
		
		/// <summary>
		/// Not serialized, so the str getter rebuilds the wrapper on first access after
		/// deserialization.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		
		/// <summary>
		/// Lazily created text view of this entity, hidden from designers by Browsable(false).
		/// SetProperty routes string input through it.
		/// </summary>
		[Browsable(false)]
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
		/// Prepares a query for this entity by making OnQueryLoaded its load callback and giving it
		/// this entity's connection, so the query reads from the same data source.
		/// </summary>
		protected void InitQuery(esGridResultsFieldQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esGridResultsField can only hold one record of data");
			}
			
			return dataFound;
		}
		
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esGridResultsField entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 ) 
						entity.Id = null;
					else 
						entity.Id = new System.Guid(value);
				}
			}	
		
			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 ) 
						entity.UserId = null;
					else 
						entity.UserId = new System.Guid(value);
				}
			}	
		
			public System.String GridType
			{
				get
				{
					System.String data = entity.GridType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 ) 
						entity.GridType = null;
					else 
						entity.GridType = System.Convert.ToString(value);
				}
			}	
		
			public System.String DocumentFolderId
			{
				get
				{
					System.Guid? data = entity.DocumentFolderId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 ) 
						entity.DocumentFolderId = null;
					else 
						entity.DocumentFolderId = new System.Guid(value);
				}
			}	
		
			public System.String FieldOrder
			{
				get
				{
					System.Int32? data = entity.FieldOrder;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 )
						entity.FieldOrder = null;
					else 
						entity.FieldOrder = System.Convert.ToInt32(value);
				}
			}	
		
			public System.String SortIndex
			{
				get
				{
					System.Int32? data = entity.SortIndex;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 )
						entity.SortIndex = null;
					else 
						entity.SortIndex = System.Convert.ToInt32(value);
				}
			}	
		
			public System.String SortOrder
			{
				get
				{
					System.String data = entity.SortOrder;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 ) 
						entity.SortOrder = null;
					else 
						entity.SortOrder = System.Convert.ToString(value);
				}
			}	
		
			public System.String GridColumnKey
			{
				get
				{
					System.String data = entity.GridColumnKey;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 ) 
						entity.GridColumnKey = null;
					else 
						entity.GridColumnKey = System.Convert.ToString(value);
				}
			}	
		
			public System.String FieldType
			{
				get
				{
					System.String data = entity.FieldType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 ) 
						entity.FieldType = null;
					else 
						entity.FieldType = System.Convert.ToString(value);
				}
			}	
		
			public System.String DisplayInGrid
			{
				get
				{
					System.Boolean? data = entity.DisplayInGrid;
					// Booleans format as "True" or "False". Convert.ToBoolean in the setter
					// accepts those words in any letter case but rejects "1" or "0".
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 )
						entity.DisplayInGrid = null;
					else 
						entity.DisplayInGrid = System.Convert.ToBoolean(value);
				}
			}	
		
			public System.String IsGroupBy
			{
				get
				{
					System.Boolean? data = entity.IsGroupBy;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 )
						entity.IsGroupBy = null;
					else 
						entity.IsGroupBy = System.Convert.ToBoolean(value);
				}
			}	
		
			public System.String IsFiltered
			{
				get
				{
					System.Boolean? data = entity.IsFiltered;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 )
						entity.IsFiltered = null;
					else 
						entity.IsFiltered = System.Convert.ToBoolean(value);
				}
			}	
		
			public System.String FilterCondition
			{
				get
				{
					System.String data = entity.FilterCondition;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 ) 
						entity.FilterCondition = null;
					else 
						entity.FilterCondition = System.Convert.ToString(value);
				}
			}	
		
			public System.String FilterText
			{
				get
				{
					System.String data = entity.FilterText;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 ) 
						entity.FilterText = null;
					else 
						entity.FilterText = System.Convert.ToString(value);
				}
			}	
		
			public System.String FilterNumeric
			{
				get
				{
					System.Decimal? data = entity.FilterNumeric;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 )
						entity.FilterNumeric = null;
					else 
						entity.FilterNumeric = System.Convert.ToDecimal(value);
				}
			}	
		
			public System.String FilterDate
			{
				get
				{
					System.DateTime? data = entity.FilterDate;
					// Dates format and parse with the current culture, so text written under one
					// culture may not parse under another.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if( value == null || value.Length == 0 )
						entity.FilterDate = null;
					else 
						entity.FilterDate = System.Convert.ToDateTime(value);
				}
			}	
		
			/// <summary>
			/// The wrapped entity, to which every getter and setter delegates, so the wrapper keeps
			/// no values of its own.
			/// </summary>
			private esGridResultsField entity;
		}
	}
}
