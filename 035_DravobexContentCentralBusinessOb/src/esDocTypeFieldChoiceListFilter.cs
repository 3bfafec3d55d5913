/*
 * Abstract entity base for one row of the DocTypeFieldChoiceListFilter table: a Guid key, two Guid
 * references to doc type fields, several strings, three ints and a bool. LoadByPrimaryKey fetches
 * a row either through a dynamic query from GetDynamicQuery or through the stored procedure named
 * by es.spLoadByPrimaryKey; the connection or the caller picks the path. The typed properties read
 * and write the row through the base accessors and raise PropertyChanged only when a base setter
 * reports true. The two reference-ID setters also drop the matching cached DocTypeField.
 * SetProperty and the esStrings text wrapper map loose or textual input onto those properties, and
 * OnQueryLoaded rejects results with more than one row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data.SqlClient;
using System.Data;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldChoiceListFilter : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on the result, so DynamicSQL
		/// loading needs a subclass override that returns a query.
		/// </summary>
		virtual protected esDocTypeFieldChoiceListFilterQuery GetDynamicQuery()
		{
			return null;
		}

		public esDocTypeFieldChoiceListFilter()
		{
		}
		
		public esDocTypeFieldChoiceListFilter(DataRow row)
			: base(row)
		{                
		}

		#region LoadByPrimaryKey
		
		/// <summary>
		/// The path follows the connection's SqlAccessType: DynamicSQL builds a query, and any
		/// other value calls the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
		    if(this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same choice as the overload above, but the caller supplies the access type instead of
		/// the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
		    if(sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocTypeFieldChoiceListFilterQuery query = this.GetDynamicQuery();
            // query.Id == id builds a filter condition on the key column for the query; it is not
            // a bool comparison done here.
            query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" has to match the parameter of the procedure named by
			// es.spLoadByPrimaryKey.
			parms.Add("Id", id);
		    return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#endregion
		
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised when a property on this object has a new value.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the PropertyChanged event if needed.
		/// </summary>
		/// <param name="propertyName">The name of the property that has a new value.</param>
		protected void OnPropertyChanged(string propertyName)
		{
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
		}
		
		#endregion
		
		#region SetProperty/GetProperty

		/// <summary>
		/// Entries are applied one by one in the dictionary's key order. Each key must be a string,
		/// or the foreach cast throws InvalidCastException. An unknown name stops the loop with the
		/// SetProperty exception, and entries already applied stay applied.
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
			// A fresh entity has no row yet, so one is created before any column can be written.
			if (this.Row == null) this.AddNew();
					
			// Names known to the column metadata go through the typed properties; other names fall
			// back to a raw column of the row's table, and anything else throws.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and text go through the str wrapper, which parses text into the column
				// type: "12" for ItemOrder becomes 12, while null or "" stores null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id":						this.str.Id = (string)value; break;
						case "OwnerDocTypeFieldId":		this.str.OwnerDocTypeFieldId = (string)value; break;
						case "ExternalColumn":			this.str.ExternalColumn = (string)value; break;
						case "Type":					this.str.Type = (string)value; break;
						case "SourceDocTypeFieldId":	this.str.SourceDocTypeFieldId = (string)value; break;
						case "StaticValue":				this.str.StaticValue = (string)value; break;
						case "NewGroup":				this.str.NewGroup = (string)value; break;
						case "IgnoreEmptyFields":		this.str.IgnoreEmptyFields = (string)value; break;
						case "Boolean":					this.str.Boolean = (string)value; break;
						case "Operator":				this.str.Operator = (string)value; break;
						case "Group":					this.str.Group = (string)value; break;
						case "ItemOrder":				this.str.ItemOrder = (string)value; break;
					}
				}
				else
				{
					// Other values are applied only when their runtime type is exactly the column
					// type. A boxed Int64 of 5 for ItemOrder, or a Guid for ExternalColumn,
					// matches no branch and leaves the column as it was.
					switch (name)
					{
						case "Id":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "OwnerDocTypeFieldId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.OwnerDocTypeFieldId = (System.Guid?)value;
							break;
						case "SourceDocTypeFieldId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.SourceDocTypeFieldId = (System.Guid?)value;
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
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Writes straight into the DataRow, so no PropertyChanged event is raised for such
				// columns.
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
		
	
		/// <summary>
		/// Maps to DocTypeFieldChoiceListFilter.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Id);
			}
			
			set
			{
				// OnPropertyChanged runs only when the base setter returns true.
				if(base.SetSystemGuid(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Id, value))
					OnPropertyChanged(DocTypeFieldChoiceListFilterMetadata.PropertyNames.Id);
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldChoiceListFilter.OwnerDocTypeFieldId
		/// </summary>
		virtual public System.Guid? OwnerDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldChoiceListFilterMetadata.ColumnNames.OwnerDocTypeFieldId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFieldChoiceListFilterMetadata.ColumnNames.OwnerDocTypeFieldId, value))
				{
					// A new owner ID drops the cached DocTypeField held for the old one, and
					// listeners hear about that navigation property before the ID itself.
					this._UpToDocTypeFieldByOwnerDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByOwnerDocTypeFieldId");
					OnPropertyChanged(DocTypeFieldChoiceListFilterMetadata.PropertyNames.OwnerDocTypeFieldId);
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldChoiceListFilter.ExternalColumn
		/// </summary>
		virtual public System.String ExternalColumn
		{
			get
			{
				return base.GetSystemString(DocTypeFieldChoiceListFilterMetadata.ColumnNames.ExternalColumn);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldChoiceListFilterMetadata.ColumnNames.ExternalColumn, value))
					OnPropertyChanged(DocTypeFieldChoiceListFilterMetadata.PropertyNames.ExternalColumn);
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldChoiceListFilter.Type
		/// </summary>
		virtual public System.String Type
		{
			get
			{
				return base.GetSystemString(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Type);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Type, value))
					OnPropertyChanged(DocTypeFieldChoiceListFilterMetadata.PropertyNames.Type);
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldChoiceListFilter.SourceDocTypeFieldId
		/// </summary>
		virtual public System.Guid? SourceDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldChoiceListFilterMetadata.ColumnNames.SourceDocTypeFieldId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFieldChoiceListFilterMetadata.ColumnNames.SourceDocTypeFieldId, value))
				{
					// Same handling as OwnerDocTypeFieldId, for the cached DocTypeField tied to
					// the source ID.
					this._UpToDocTypeFieldBySourceDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldBySourceDocTypeFieldId");
					OnPropertyChanged(DocTypeFieldChoiceListFilterMetadata.PropertyNames.SourceDocTypeFieldId);
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldChoiceListFilter.StaticValue
		/// </summary>
		virtual public System.String StaticValue
		{
			get
			{
				return base.GetSystemString(DocTypeFieldChoiceListFilterMetadata.ColumnNames.StaticValue);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldChoiceListFilterMetadata.ColumnNames.StaticValue, value))
					OnPropertyChanged(DocTypeFieldChoiceListFilterMetadata.PropertyNames.StaticValue);
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldChoiceListFilter.NewGroup
		/// </summary>
		virtual public System.Int32? NewGroup
		{
			get
			{
				return base.GetSystemInt32(DocTypeFieldChoiceListFilterMetadata.ColumnNames.NewGroup);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeFieldChoiceListFilterMetadata.ColumnNames.NewGroup, value))
					OnPropertyChanged(DocTypeFieldChoiceListFilterMetadata.PropertyNames.NewGroup);
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldChoiceListFilter.IgnoreEmptyFields
		/// </summary>
		virtual public System.Boolean? IgnoreEmptyFields
		{
			get
			{
				return base.GetSystemBoolean(DocTypeFieldChoiceListFilterMetadata.ColumnNames.IgnoreEmptyFields);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocTypeFieldChoiceListFilterMetadata.ColumnNames.IgnoreEmptyFields, value))
					OnPropertyChanged(DocTypeFieldChoiceListFilterMetadata.PropertyNames.IgnoreEmptyFields);
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldChoiceListFilter.Boolean
		/// </summary>
		virtual public System.String Boolean
		{
			get
			{
				return base.GetSystemString(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Boolean);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Boolean, value))
					OnPropertyChanged(DocTypeFieldChoiceListFilterMetadata.PropertyNames.Boolean);
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldChoiceListFilter.Operator
		/// </summary>
		virtual public System.String Operator
		{
			get
			{
				return base.GetSystemString(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Operator);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Operator, value))
					OnPropertyChanged(DocTypeFieldChoiceListFilterMetadata.PropertyNames.Operator);
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldChoiceListFilter.Group
		/// </summary>
		virtual public System.Int32? Group
		{
			get
			{
				return base.GetSystemInt32(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Group);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Group, value))
					OnPropertyChanged(DocTypeFieldChoiceListFilterMetadata.PropertyNames.Group);
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldChoiceListFilter.ItemOrder
		/// </summary>
		virtual public System.Int32? ItemOrder
		{
			get
			{
				return base.GetSystemInt32(DocTypeFieldChoiceListFilterMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeFieldChoiceListFilterMetadata.ColumnNames.ItemOrder, value))
					OnPropertyChanged(DocTypeFieldChoiceListFilterMetadata.PropertyNames.ItemOrder);
			}
		}
		
		#region String Properties
		
		/// <summary>
		/// The wrapper is created on first access and then reused; BrowsableAttribute(false) keeps
		/// it out of property grids.
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// esstrings is not serialized, so after deserialization it is null and a new
				// wrapper is built here on next use.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
				
        /// <summary>
        /// Text view of every column: getters turn null into "", and setters turn null or "" into
        /// null and parse anything else into the column type.
        /// </summary>
        [Serializable]
		sealed public class esStrings
		{
			public esStrings(esDocTypeFieldChoiceListFilter entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString writes a Guid in its default 36-character hyphenated form,
					// which the setter's Guid constructor parses back.
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Text that is not a valid Guid makes the Guid constructor throw
					// FormatException before Id is assigned.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String OwnerDocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.OwnerDocTypeFieldId;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.OwnerDocTypeFieldId = null;
					else
						entity.OwnerDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String ExternalColumn
			{
				get
				{
					System.String data = entity.ExternalColumn;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.ExternalColumn = null;
					else
						entity.ExternalColumn = System.Convert.ToString(value);
				}
			}
			
			public System.String Type
			{
				get
				{
					System.String data = entity.Type;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Type = null;
					else
						entity.Type = System.Convert.ToString(value);
				}
			}
			
			public System.String SourceDocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.SourceDocTypeFieldId;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.SourceDocTypeFieldId = null;
					else
						entity.SourceDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String StaticValue
			{
				get
				{
					System.String data = entity.StaticValue;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.StaticValue = null;
					else
						entity.StaticValue = System.Convert.ToString(value);
				}
			}
			
			public System.String NewGroup
			{
				get
				{
					System.Int32? data = entity.NewGroup;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 throws FormatException for text like "abc" and
					// OverflowException outside the Int32 range, for example "3000000000".
					if(value == null || value.Length == 0)
						entity.NewGroup = null;
					else
						entity.NewGroup = System.Convert.ToInt32(value);
				}
			}
			
			public System.String IgnoreEmptyFields
			{
				get
				{
					System.Boolean? data = entity.IgnoreEmptyFields;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts only "True" or "False", ignoring case and
					// surrounding white space, so "1" or "yes" throws FormatException; the
					// getter's output parses back.
					if(value == null || value.Length == 0)
						entity.IgnoreEmptyFields = null;
					else
						entity.IgnoreEmptyFields = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String Boolean
			{
				get
				{
					System.String data = entity.Boolean;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Boolean = null;
					else
						entity.Boolean = System.Convert.ToString(value);
				}
			}
			
			public System.String Operator
			{
				get
				{
					System.String data = entity.Operator;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Operator = null;
					else
						entity.Operator = System.Convert.ToString(value);
				}
			}
			
			public System.String Group
			{
				get
				{
					System.Int32? data = entity.Group;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Group = null;
					else
						entity.Group = System.Convert.ToInt32(value);
				}
			}
			
			public System.String ItemOrder
			{
				get
				{
					System.Int32? data = entity.ItemOrder;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.ItemOrder = null;
					else
						entity.ItemOrder = System.Convert.ToInt32(value);
				}
			}			
			/// <summary>
			/// The owning entity; every wrapper property goes through its typed properties, so
			/// change events still fire.
			/// </summary>
			private esDocTypeFieldChoiceListFilter entity;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings = null;
		
		#region Query Logic
		/// <summary>
		/// Points the query's load callback at this entity and gives the query the entity's
		/// connection, so rows the query loads populate this object.
		/// </summary>
		protected void InitQuery(esDocTypeFieldChoiceListFilterQuery query)
		{
            query.OnLoadDelegate = OnQueryLoaded;
            query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The row count is checked after PopulateEntity has run, so a result with 3 rows
			// throws instead of returning.
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeFieldChoiceListFilter can only hold one record of data");
			}

			return val;
		}
		#endregion
		
		/// <summary>
		/// Cached related objects for the two reference IDs, cleared by the ID setters; the
		/// attribute suppresses the compiler's CLS warning for a visible name that begins with an
		/// underscore.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByOwnerDocTypeFieldId;
		
		[System.CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldBySourceDocTypeFieldId;
	}
}
