/*
 * Maps one row of the DocTypeFieldExternalLookupItem table to a single entity with typed nullable
 * properties, a parallel set of string-typed accessors, and primary-key loading. Typed property
 * setters write the row through the esEntity base setters and raise PropertyChanged only when that
 * setter reports a change. The two foreign-key setters also drop the cached parent entity.
 * SetProperty and SetProperties accept loosely typed values: strings and nulls are parsed through
 * the esStrings wrapper, and other values go through the typed properties. Loading uses either
 * dynamic SQL or a stored procedure, and a query result with more than one row is rejected when it
 * is loaded into the entity.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
		

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocTypeFieldExternalLookupItem' table
	/// </summary>

	[Serializable]
	public abstract class esDocTypeFieldExternalLookupItem : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Supplies the query object that the dynamic-SQL primary-key load filters on Id and then
		/// loads.
		/// </summary>
		protected virtual esDocTypeFieldExternalLookupItemQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esDocTypeFieldExternalLookupItem()
		{
			
		}
		
		/// <summary>
		/// Wraps an existing DataRow, passed to the esEntity base, instead of starting with no row.
		/// </summary>
		public esDocTypeFieldExternalLookupItem(DataRow row)
			: base(row)
		{
			
		}
	
		#region LoadByPrimaryKey
	
		/// <summary>
		/// Chooses the load path from the connection's configured SQL access type. DynamicSQL
		/// builds a filtered query, and any other access type calls the primary-key stored
		/// procedure. The boolean from that load is returned unchanged.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);		
		}

		/// <summary>
		/// Same dispatch as the overload above, but the caller's access type is used instead of the
		/// connection setting.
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
			esDocTypeFieldExternalLookupItemQuery query = this.GetDynamicQuery();
			// Filters on the Id column and runs the query, returning its boolean result as is.
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" is sent to the stored procedure named by
			// es.spLoadByPrimaryKey, so it has to match that procedure's parameter name.
			parms.Add("Id", id);
			return this.Load(esQueryType.StoredProcedure, es.spLoadByPrimaryKey, parms);
		}
		#endregion
	
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised when a public property of this object is set.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// With no subscribers the event field is null and nothing is raised. The name is passed
		/// through unchecked, so navigation names such as UpToDocTypeFieldByDocTypeFieldId are
		/// raised the same way as column property names.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null) 
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			} 
		}
		#endregion	
		
		/// <summary>
		/// Cached parent DocTypeField reached through DocTypeFieldId. The DocTypeFieldId setter
		/// clears it whenever the key value changes, so a parent for the old key is not kept.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldId;
		/// <summary>
		/// Cached parent DocTypeFieldExternalLookup, cleared by the DocTypeFieldExternalLookupId
		/// setter on every change of that key.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocTypeFieldExternalLookup _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId;
		#region SetProperties
	
		/// <summary>
		/// Applies each dictionary entry through SetProperty in key enumeration order. The first
		/// unknown key throws, and entries applied before it stay in place.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Sets one column by property name, creating a row first with AddNew if none exists. Names
		/// found in the column metadata get converted values, and names present only as DataTable
		/// columns are written raw. Any other name throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Nulls and strings go through the esStrings wrapper, which parses text into the
				// column type and turns null or empty text into a null column. Example:
				// SetProperty("ItemOrder", "3") reaches str.ItemOrder, where Convert.ToInt32
				// yields 3 and the ItemOrder setter stores it.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break; 							
						case "DocTypeFieldExternalLookupId": this.str.DocTypeFieldExternalLookupId = (string)value; break; 							
						case "ExternalColumn": this.str.ExternalColumn = (string)value; break; 							
						case "Type": this.str.Type = (string)value; break; 							
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break; 							
						case "StaticValue": this.str.StaticValue = (string)value; break; 							
						case "NewGroup": this.str.NewGroup = (string)value; break; 							
						case "IgnoreEmptyFields": this.str.IgnoreEmptyFields = (string)value; break; 							
						case "Boolean": this.str.Boolean = (string)value; break; 							
						case "Operator": this.str.Operator = (string)value; break; 							
						case "Group": this.str.Group = (string)value; break; 							
						case "ItemOrder": this.str.ItemOrder = (string)value; break; 							
						case "SimilarityThreshold": this.str.SimilarityThreshold = (string)value; break; 	
					}
				}
				else
				{
					// Non-string values are stored only when their runtime type is exactly the
					// column type; otherwise they are skipped without error. Example:
					// SetProperty("Group", 5L) carries a System.Int64, fails the System.Int32
					// check, and leaves Group unchanged. String columns have no case here, so a
					// non-string value for ExternalColumn, Type, StaticValue, Boolean or Operator
					// is ignored.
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
						
						case "DocTypeFieldId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Guid?)value;
							break;
						
						case "NewGroup":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.NewGroup = (System.Int32?)value;
							break;
						
						case "IgnoreEmptyFields":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IgnoreEmptyFields = (System.Boolean?)value;
							break;
						
						case "Group":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Group = (System.Int32?)value;
							break;
						
						case "ItemOrder":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (System.Int32?)value;
							break;
						
						case "SimilarityThreshold":
						
							if (value == null || value.GetType().ToString() == "System.Decimal")
								this.SimilarityThreshold = (System.Decimal?)value;
							break;
						
						default:
							break;
					}			
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Set the value even if the column is invalid
				this.Row[name] = value;
			}
			else
			{
				// Reached when the name is neither a mapped property nor a column of the row's
				// table.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		#endregion
	
		#region String Properties
	
		#region Id
		/// <summary>
		/// Primary key column. Like every typed property here, the getter reads the row through a
		/// base helper, and the setter raises PropertyChanged only when the base setter returns
		/// true.
		/// </summary>
		public virtual System.Guid? Id
		{
			get
			{
				return this.GetSystemGuid(DocTypeFieldExternalLookupItemMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFieldExternalLookupItemMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged(DocTypeFieldExternalLookupItemMetadata.PropertyNames.Id);
			}
		}
		#endregion
		
		#region DocTypeFieldExternalLookupId
		public virtual System.Guid? DocTypeFieldExternalLookupId
		{
			get
			{
				return this.GetSystemGuid(DocTypeFieldExternalLookupItemMetadata.ColumnNames.DocTypeFieldExternalLookupId);
			}
			
			set
			{
				// On a changed key, the cached parent is cleared and notifications go out for both
				// the navigation property and the key property. This lets bound views refresh the
				// parent as well as the key.
				if(base.SetSystemGuid(DocTypeFieldExternalLookupItemMetadata.ColumnNames.DocTypeFieldExternalLookupId, value))
				{
					this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId = null;
					this.OnPropertyChanged("UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId");
					this.OnPropertyChanged(DocTypeFieldExternalLookupItemMetadata.PropertyNames.DocTypeFieldExternalLookupId);
				}
			}
		}
		#endregion
		
		#region ExternalColumn
		public virtual System.String ExternalColumn
		{
			get
			{
				return this.GetSystemString(DocTypeFieldExternalLookupItemMetadata.ColumnNames.ExternalColumn);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldExternalLookupItemMetadata.ColumnNames.ExternalColumn, value))
					this.OnPropertyChanged(DocTypeFieldExternalLookupItemMetadata.PropertyNames.ExternalColumn);
			}
		}
		#endregion
		
		#region Type
		public virtual System.String Type
		{
			get
			{
				return this.GetSystemString(DocTypeFieldExternalLookupItemMetadata.ColumnNames.Type);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldExternalLookupItemMetadata.ColumnNames.Type, value))
				{
					this.OnPropertyChanged(DocTypeFieldExternalLookupItemMetadata.PropertyNames.Type);
				}
			}
		}
		#endregion
		
		#region DocTypeFieldId
		public virtual System.Guid? DocTypeFieldId
		{
			get
			{
				return this.GetSystemGuid(DocTypeFieldExternalLookupItemMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				// Same pattern as DocTypeFieldExternalLookupId: a changed key drops the cached
				// DocTypeField and notifies for both names.
				if(base.SetSystemGuid(DocTypeFieldExternalLookupItemMetadata.ColumnNames.DocTypeFieldId, value))
				{
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					this.OnPropertyChanged(DocTypeFieldExternalLookupItemMetadata.PropertyNames.DocTypeFieldId);
				}
			}
		}
		#endregion
		
		#region StaticValue
		public virtual System.String StaticValue
		{
			get
			{
				return this.GetSystemString(DocTypeFieldExternalLookupItemMetadata.ColumnNames.StaticValue);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldExternalLookupItemMetadata.ColumnNames.StaticValue, value))
					this.OnPropertyChanged(DocTypeFieldExternalLookupItemMetadata.PropertyNames.StaticValue);
			}
		}
		#endregion
		
		#region NewGroup
		public virtual System.Int32? NewGroup
		{
			get
			{
				return this.GetSystemInt32(DocTypeFieldExternalLookupItemMetadata.ColumnNames.NewGroup);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeFieldExternalLookupItemMetadata.ColumnNames.NewGroup, value))
					this.OnPropertyChanged(DocTypeFieldExternalLookupItemMetadata.PropertyNames.NewGroup);
			}
		}
		#endregion
		
		#region IgnoreEmptyFields
		public virtual System.Boolean? IgnoreEmptyFields
		{
			get
			{
				return this.GetSystemBoolean(DocTypeFieldExternalLookupItemMetadata.ColumnNames.IgnoreEmptyFields);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocTypeFieldExternalLookupItemMetadata.ColumnNames.IgnoreEmptyFields, value))
					this.OnPropertyChanged(DocTypeFieldExternalLookupItemMetadata.PropertyNames.IgnoreEmptyFields);
			}
		}
		#endregion
		
		#region Boolean
		public virtual System.String Boolean
		{
			get
			{
				return this.GetSystemString(DocTypeFieldExternalLookupItemMetadata.ColumnNames.Boolean);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldExternalLookupItemMetadata.ColumnNames.Boolean, value))
					this.OnPropertyChanged(DocTypeFieldExternalLookupItemMetadata.PropertyNames.Boolean);
			}
		}
		#endregion
		
		#region Operator
		public virtual System.String Operator
		{
			get
			{
				return this.GetSystemString(DocTypeFieldExternalLookupItemMetadata.ColumnNames.Operator);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldExternalLookupItemMetadata.ColumnNames.Operator, value))
					this.OnPropertyChanged(DocTypeFieldExternalLookupItemMetadata.PropertyNames.Operator);
			}
		}
		#endregion
		
		#region Group
		public virtual System.Int32? Group
		{
			get
			{
				return this.GetSystemInt32(DocTypeFieldExternalLookupItemMetadata.ColumnNames.Group);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeFieldExternalLookupItemMetadata.ColumnNames.Group, value))
					this.OnPropertyChanged(DocTypeFieldExternalLookupItemMetadata.PropertyNames.Group);
			}
		}
		#endregion
		
		#region ItemOrder
		public virtual System.Int32? ItemOrder
		{
			get
			{
				return this.GetSystemInt32(DocTypeFieldExternalLookupItemMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeFieldExternalLookupItemMetadata.ColumnNames.ItemOrder, value))
					this.OnPropertyChanged(DocTypeFieldExternalLookupItemMetadata.PropertyNames.ItemOrder);
			}
		}
		#endregion
		
		#region SimilarityThreshold
		public virtual System.Decimal? SimilarityThreshold
		{
			get
			{
				return this.GetSystemDecimal(DocTypeFieldExternalLookupItemMetadata.ColumnNames.SimilarityThreshold);
			}
			
			set
			{
				if(base.SetSystemDecimal(DocTypeFieldExternalLookupItemMetadata.ColumnNames.SimilarityThreshold, value))
					this.OnPropertyChanged(DocTypeFieldExternalLookupItemMetadata.PropertyNames.SimilarityThreshold);
			}
		}
		#endregion
		
		#endregion
		
		#region String Properties
		
		/// <summary>
		/// Hidden from property grids. The getter creates the esStrings wrapper on first access and
		/// reuses it afterward.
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
		
		/// <summary>
		/// Not serialized, so a deserialized entity starts with null here, and the str getter
		/// rebuilds the wrapper on demand.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;

		#region esStrings
			
		/// <summary>
		/// Exposes every column as text over the owning entity. Getters return an empty string for
		/// a null column value. Setters treat null or empty text as null and otherwise parse it, so
		/// malformed text throws from the Guid constructor or Convert call before anything is
		/// stored.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esDocTypeFieldExternalLookupItem entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
			
				set
				{
					// Empty text clears the key, while non-empty text has to be in a format the
					// Guid constructor accepts.
					if(value == null || value.Length == 0) 
						entity.Id = default(System.Guid?);
					else
						entity.Id = new System.Guid?(new System.Guid(value));
				}
			}
			
			public System.String DocTypeFieldExternalLookupId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldExternalLookupId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
			
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocTypeFieldExternalLookupId = default(System.Guid?);
					else
						entity.DocTypeFieldExternalLookupId = new System.Guid?(new System.Guid(value));
				}
			}
			
			public System.String ExternalColumn
			{
				get
				{
					System.String data = entity.ExternalColumn;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
			
				set
				{
					if(value == null || value.Length == 0) 
						entity.ExternalColumn = null;
					else
						entity.ExternalColumn = Convert.ToString(value);
				}
			}
			
			public System.String Type
			{
				get
				{
					System.String data = entity.Type;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
			
				set
				{
					if(value == null || value.Length == 0) 
						entity.Type = null;
					else
						entity.Type = Convert.ToString(value);
				}
			}
			
			public System.String DocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
			
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocTypeFieldId = default(System.Guid?);
					else
						entity.DocTypeFieldId = new System.Guid?(new System.Guid(value));
				}
			}
			
			public System.String StaticValue
			{
				get
				{
					System.String data = entity.StaticValue;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
			
				set
				{
					if(value == null || value.Length == 0) 
						entity.StaticValue = null;
					else
						entity.StaticValue = Convert.ToString(value);
				}
			}
			
			public System.String NewGroup
			{
				get
				{
					System.Int32? data = entity.NewGroup;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
			
				set
				{
					// Example: "42" stores 42, while "4.2" or "abc" throws FormatException from
					// Convert.ToInt32 and leaves NewGroup unchanged.
					if(value == null || value.Length == 0) 
						entity.NewGroup = default(System.Int32?);
					else
						entity.NewGroup = new System.Int32?(Convert.ToInt32(value));
				}
			}
			
			public System.String IgnoreEmptyFields
			{
				get
				{
					System.Boolean? data = entity.IgnoreEmptyFields;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
			
				set
				{
					// Convert.ToBoolean accepts "True" or "False" in any letter case, and any
					// other text throws FormatException.
					if(value == null || value.Length == 0) 
						entity.IgnoreEmptyFields = default(System.Boolean?);
					else
						entity.IgnoreEmptyFields = new System.Boolean?(Convert.ToBoolean(value));
				}
			}
			
			public System.String Boolean
			{
				get
				{
					System.String data = entity.Boolean;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
			
				set
				{
					if(value == null || value.Length == 0) 
						entity.Boolean = null;
					else
						entity.Boolean = Convert.ToString(value);
				}
			}
			
			public System.String Operator
			{
				get
				{
					System.String data = entity.Operator;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
			
				set
				{
					if(value == null || value.Length == 0) 
						entity.Operator = null;
					else
						entity.Operator = Convert.ToString(value);
				}
			}
			
			public System.String Group
			{
				get
				{
					System.Int32? data = entity.Group;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
			
				set
				{
					if(value == null || value.Length == 0) 
						entity.Group = default(System.Int32?);
					else
						entity.Group = new System.Int32?(Convert.ToInt32(value));
				}
			}
			
			public System.String ItemOrder
			{
				get
				{
					System.Int32? data = entity.ItemOrder;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
			
				set
				{
					if(value == null || value.Length == 0) 
						entity.ItemOrder = default(System.Int32?);
					else
						entity.ItemOrder = new System.Int32?(Convert.ToInt32(value));
				}
			}
			
			public System.String SimilarityThreshold
			{
				get
				{
					System.Decimal? data = entity.SimilarityThreshold;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
			
				set
				{
					// Convert.ToDecimal parses with the current culture, so the decimal separator
					// in the text is read according to that culture.
					if(value == null || value.Length == 0) 
						entity.SimilarityThreshold = default(System.Decimal?);
					else
						entity.SimilarityThreshold = new System.Decimal?(Convert.ToDecimal(value));
				}
			}
			

			/// <summary>
			/// The entity that every accessor reads from and writes to, fixed at construction.
			/// </summary>
			private esDocTypeFieldExternalLookupItem entity;
		}
		#endregion
		
		#region Query Logic
		/// <summary>
		/// Prepares a query to load into this entity. Its load callback becomes OnQueryLoaded, and
		/// it shares this entity's connection, so results arrive here through the same connection.
		/// </summary>
		protected void InitQuery(esDocTypeFieldExternalLookupItemQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Fills the entity from the table first and checks the row count afterward. A table
			// with two rows therefore throws even though population has already run.
			bool dataFound = this.PopulateEntity(table);
						
			if (base.RowCount > 1)
			{
				throw new Exception("esDocTypeFieldExternalLookupItem can only hold one record of data");
			}
			
            // True when PopulateEntity found data in the table, for zero or one row.
            return dataFound;
		}
		#endregion
		
	}
}
