/*
 * Base entity for one row of doc-type external lookup data, with typed nullable accessors over the
 * DataRow columns named in DocTypeFieldExternalLookupMetadata. A primary-key load runs either a
 * dynamic query filtered on Id or a stored procedure; the connection's SQL access type picks the
 * path unless the caller gives one. Typed setters write through base helpers and raise
 * PropertyChanged only when the helper returns true. The nested esStrings wrapper exposes each
 * column as text for binding and for SetProperty. InitQuery attaches OnQueryLoaded to a query, so
 * a load fills this entity and rejects more than one row.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// The class is abstract, so only a subclass can be created, and a subclass can supply the
	/// query through GetDynamicQuery. INotifyPropertyChanged lets bound views refresh when a setter
	/// reports a change.
	/// </summary>
	[Serializable]
	abstract public class esDocTypeFieldExternalLookup : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Supplies the query for the dynamic primary-key load. This version returns null, so the
		/// dynamic path relies on the query that an override returns.
		/// </summary>
		virtual protected esDocTypeFieldExternalLookupQuery GetDynamicQuery()
		{
			return null;
		}
		
		/// <summary>
		/// An entity built here starts with no row, and SetProperty adds one on its first write.
		/// </summary>
		public esDocTypeFieldExternalLookup()
		{}
				
		/// <summary>
		/// Wraps an existing DataRow through the base constructor instead of starting empty.
		/// </summary>
		public esDocTypeFieldExternalLookup(DataRow row) : base(row) {}



		#region LoadByPrimaryKey
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// Any access type other than DynamicSQL, not just one specific value, falls through to
			// the stored-procedure path.
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Uses the same dispatch as the overload above, but the caller picks the access type
		/// instead of the connection setting.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, 
			System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// Uses the query from GetDynamicQuery, filters it on the Id column and returns the
			// result of its Load call.
			esDocTypeFieldExternalLookupQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// Passes the key as a parameter named Id to the procedure named by
			// es.spLoadByPrimaryKey.
			parms.Add("Id",id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
	

		#region Events
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged only when a handler is attached. Each typed setter calls this
		/// after its base helper reports a change.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		

		#region SetProperties
		/// <summary>
		/// Applies each dictionary key through SetProperty in enumeration order. An unknown key
		/// throws partway through, and the keys before it stay applied.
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
			// Creates a row first, so the writes below have a row to write to.
			if(this.Row == null) this.AddNew();
	
			// Looks up the column metadata by property name. A null result sends the value to the
			// raw-column fallback below.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
	
			if (col != null) 
			{
				// Nulls and strings go through the str wrapper, which parses text into the
				// column's type. For example, SetProperty("ItemOrder", "7") stores 7, and
				// SetProperty("Enabled", null) stores null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{	
						case "Id":
							this.str.Id = (string)value;
							break;
						case "ExternalDataSourceId":
							this.str.ExternalDataSourceId = (string)value;
							break;
						case "ExternalTableSchema":
							this.str.ExternalTableSchema = (string)value;
							break;
						case "ExternalTableName":
							this.str.ExternalTableName = (string)value;
							break;
						case "Enabled":
							this.str.Enabled = (string)value;
							break;
						case "ItemOrder":
							this.str.ItemOrder = (string)value;
							break;
						case "DocTypeId":
							this.str.DocTypeId = (string)value;
							break;
						case "WorkflowOnly":
							this.str.WorkflowOnly = (string)value;
							break;
						case "MaxResults":
							this.str.MaxResults = (string)value;
							break;
						case "OverwriteFieldDataInsideUI":
							this.str.OverwriteFieldDataInsideUI = (string)value;
							break;
						case "OverwriteFieldDataOutsideUI":
							this.str.OverwriteFieldDataOutsideUI = (string)value;
							break;
						case "DataSourceSpecific":
							this.str.DataSourceSpecific = (string)value;
							break;
					}
				}
				else
				{
					// Other values are applied only when their runtime type name matches the
					// column type exactly; any other value is ignored without error. For example,
					// SetProperty("ItemOrder", 7L) leaves ItemOrder unchanged, because a long
					// reports System.Int64. String columns have no case here, because strings
					// never reach this branch.
					switch (name)
					{	
						case "Id":
							if(value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "ExternalDataSourceId":
							if(value.GetType().ToString() == "System.Guid")
								this.ExternalDataSourceId = (System.Nullable<System.Guid>)value;
							break;
						case "Enabled":
							if(value.GetType().ToString() == "System.Boolean")
								this.Enabled = (System.Nullable<bool>)value;
							break;
						case "ItemOrder":
							if(value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (System.Nullable<int>)value;
							break;
						case "DocTypeId":
							if(value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Nullable<System.Guid>)value;
							break;
						case "WorkflowOnly":
							if(value.GetType().ToString() == "System.Boolean")
								this.WorkflowOnly = (System.Nullable<bool>)value;
							break;
						case "MaxResults":
							if(value.GetType().ToString() == "System.Int32")
								this.MaxResults = (System.Nullable<int>)value;
							break;
						case "OverwriteFieldDataInsideUI":
							if(value.GetType().ToString() == "System.Boolean")
								this.OverwriteFieldDataInsideUI = (System.Nullable<bool>)value;
							break;
						case "OverwriteFieldDataOutsideUI":
							if(value.GetType().ToString() == "System.Boolean")
								this.OverwriteFieldDataOutsideUI = (System.Nullable<bool>)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Writes a column that is in the table but not in the metadata straight to the
				// row, with no conversion and no PropertyChanged event.
				this.Row[name] = value;
			}
			else
			{
				// Rejects names that are found neither in the metadata nor among the table's
				// columns.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}		

		#endregion
		
		#region Properties
	
		/// <summary>
		/// Reads and writes go through base typed helpers keyed by the column name. PropertyChanged
		/// is raised only when SetSystemGuid returns true, and every property below follows this
		/// pattern.
		/// </summary>
		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldExternalLookupMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFieldExternalLookupMetadata.ColumnNames.Id, value))		
				{			
					OnPropertyChanged("Id");
				}			
			}
		}		
		
		/// <summary>
		/// Holds the cached ExternalDataSource for the current key; the ExternalDataSourceId setter
		/// clears it.
		/// </summary>
		[CLSCompliant(false)]
		internal protected ExternalDataSource _UpToExternalDataSourceByExternalDataSourceId;
		public virtual System.Nullable<System.Guid> ExternalDataSourceId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldExternalLookupMetadata.ColumnNames.ExternalDataSourceId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFieldExternalLookupMetadata.ColumnNames.ExternalDataSourceId, value))
				{
					// Clears the cache when the key changes, so a stale ExternalDataSource for the
					// old key is not kept. The navigation property name is announced along with
					// the key.
					this._UpToExternalDataSourceByExternalDataSourceId = null;
					this.OnPropertyChanged("UpToExternalDataSourceByExternalDataSourceId");
					OnPropertyChanged("ExternalDataSourceId");
				}			
			}
		}		
		
		public virtual System.String ExternalTableSchema
		{
			get
			{
				return base.GetSystemString(DocTypeFieldExternalLookupMetadata.ColumnNames.ExternalTableSchema);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldExternalLookupMetadata.ColumnNames.ExternalTableSchema, value))		
				{			
					OnPropertyChanged("ExternalTableSchema");
				}			
			}
		}		
		
		public virtual System.String ExternalTableName
		{
			get
			{
				return base.GetSystemString(DocTypeFieldExternalLookupMetadata.ColumnNames.ExternalTableName);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldExternalLookupMetadata.ColumnNames.ExternalTableName, value))		
				{			
					OnPropertyChanged("ExternalTableName");
				}			
			}
		}		
		
		public virtual System.Nullable<System.Boolean> Enabled
		{
			get
			{
				return base.GetSystemBoolean(DocTypeFieldExternalLookupMetadata.ColumnNames.Enabled);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocTypeFieldExternalLookupMetadata.ColumnNames.Enabled, value))		
				{			
					OnPropertyChanged("Enabled");
				}			
			}
		}		
		
		public virtual System.Nullable<System.Int32> ItemOrder
		{
			get
			{
				return base.GetSystemInt32(DocTypeFieldExternalLookupMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeFieldExternalLookupMetadata.ColumnNames.ItemOrder, value))		
				{			
					OnPropertyChanged("ItemOrder");
				}			
			}
		}		
		
		/// <summary>
		/// Holds the cached DocType for the current DocTypeId; the DocTypeId setter clears it for
		/// the same reason.
		/// </summary>
		[CLSCompliant(false)]
		internal protected DocType _UpToDocTypeByDocTypeId;
		public virtual System.Nullable<System.Guid> DocTypeId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldExternalLookupMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFieldExternalLookupMetadata.ColumnNames.DocTypeId, value))
				{
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					OnPropertyChanged("DocTypeId");
				}			
			}
		}		
		
		public virtual System.Nullable<System.Boolean> WorkflowOnly
		{
			get
			{
				return base.GetSystemBoolean(DocTypeFieldExternalLookupMetadata.ColumnNames.WorkflowOnly);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocTypeFieldExternalLookupMetadata.ColumnNames.WorkflowOnly, value))		
				{			
					OnPropertyChanged("WorkflowOnly");
				}			
			}
		}		
		
		public virtual System.Nullable<System.Int32> MaxResults
		{
			get
			{
				return base.GetSystemInt32(DocTypeFieldExternalLookupMetadata.ColumnNames.MaxResults);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeFieldExternalLookupMetadata.ColumnNames.MaxResults, value))		
				{			
					OnPropertyChanged("MaxResults");
				}			
			}
		}		
		
		public virtual System.Nullable<System.Boolean> OverwriteFieldDataInsideUI
		{
			get
			{
				return base.GetSystemBoolean(DocTypeFieldExternalLookupMetadata.ColumnNames.OverwriteFieldDataInsideUI);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocTypeFieldExternalLookupMetadata.ColumnNames.OverwriteFieldDataInsideUI, value))		
				{			
					OnPropertyChanged("OverwriteFieldDataInsideUI");
				}			
			}
		}		
		
		public virtual System.Nullable<System.Boolean> OverwriteFieldDataOutsideUI
		{
			get
			{
				return base.GetSystemBoolean(DocTypeFieldExternalLookupMetadata.ColumnNames.OverwriteFieldDataOutsideUI);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocTypeFieldExternalLookupMetadata.ColumnNames.OverwriteFieldDataOutsideUI, value))		
				{			
					OnPropertyChanged("OverwriteFieldDataOutsideUI");
				}			
			}
		}		
		
		public virtual System.String DataSourceSpecific
		{
			get
			{
				return base.GetSystemString(DocTypeFieldExternalLookupMetadata.ColumnNames.DataSourceSpecific);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldExternalLookupMetadata.ColumnNames.DataSourceSpecific, value))		
				{			
					OnPropertyChanged("DataSourceSpecific");
				}			
			}
		}		

		#endregion
		
		#region String Properties
		
		/// <summary>
		/// The wrapper is created on first access and then reused. Browsable(false) hides it from
		/// designer property grids.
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
		/// This field is not serialized, so after deserialization it is null and str builds a new
		/// wrapper on the next access.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		
		/// <summary>
		/// Gives a text view of the entity. Each getter returns String.Empty for a null column, and
		/// each setter maps null or empty text to null, so null and an empty string look the same
		/// through this wrapper.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esDocTypeFieldExternalLookup entity)
			{
				this.entity = entity;
			}
			
	
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Convert.ToString on the boxed Guid gives the standard hyphenated form, which
					// new Guid in the setter parses back.
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Text that is not a parsable Guid makes the Guid constructor throw
					// FormatException, so SetProperty with such text fails too.
					entity.Id = (value == null || value == String.Empty) ? 
						(System.Nullable<System.Guid>)null : new System.Guid(value);
				}
			}
			
	
			public System.String ExternalDataSourceId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ExternalDataSourceId;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.ExternalDataSourceId = (value == null || value == String.Empty) ? 
						(System.Nullable<System.Guid>)null : new System.Guid(value);
				}
			}
			
	
			public System.String ExternalTableSchema
			{
				get
				{
					// For string columns the getter still maps null to String.Empty, and the
					// setter stores empty text as null.
					System.String data = entity.ExternalTableSchema;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.ExternalTableSchema = (value == null || value == String.Empty) ? 
						null : System.Convert.ToString(value);
				}
			}
			
	
			public System.String ExternalTableName
			{
				get
				{
					System.String data = entity.ExternalTableName;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.ExternalTableName = (value == null || value == String.Empty) ? 
						null : System.Convert.ToString(value);
				}
			}
			
	
			public System.String Enabled
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.Enabled;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts True or False in any letter case. Other text, such
					// as 1 or yes, throws FormatException.
					entity.Enabled = (value == null || value == String.Empty) ? 
						(System.Nullable<System.Boolean>)null : System.Convert.ToBoolean(value);
				}
			}
			
	
			public System.String ItemOrder
			{
				get
				{
					System.Nullable<System.Int32> data = entity.ItemOrder;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 throws FormatException for text that is not a number, and
					// OverflowException for values beyond the Int32 range, such as 3000000000.
					entity.ItemOrder = (value == null || value == String.Empty) ? 
						(System.Nullable<System.Int32>)null : System.Convert.ToInt32(value);
				}
			}
			
	
			public System.String DocTypeId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeId;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.DocTypeId = (value == null || value == String.Empty) ? 
						(System.Nullable<System.Guid>)null : new System.Guid(value);
				}
			}
			
	
			public System.String WorkflowOnly
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.WorkflowOnly;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.WorkflowOnly = (value == null || value == String.Empty) ? 
						(System.Nullable<System.Boolean>)null : System.Convert.ToBoolean(value);
				}
			}
			
	
			public System.String MaxResults
			{
				get
				{
					System.Nullable<System.Int32> data = entity.MaxResults;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.MaxResults = (value == null || value == String.Empty) ? 
						(System.Nullable<System.Int32>)null : System.Convert.ToInt32(value);
				}
			}
			
	
			public System.String OverwriteFieldDataInsideUI
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.OverwriteFieldDataInsideUI;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.OverwriteFieldDataInsideUI = (value == null || value == String.Empty) ? 
						(System.Nullable<System.Boolean>)null : System.Convert.ToBoolean(value);
				}
			}
			
	
			public System.String OverwriteFieldDataOutsideUI
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.OverwriteFieldDataOutsideUI;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.OverwriteFieldDataOutsideUI = (value == null || value == String.Empty) ? 
						(System.Nullable<System.Boolean>)null : System.Convert.ToBoolean(value);
				}
			}
			
	
			public System.String DataSourceSpecific
			{
				get
				{
					System.String data = entity.DataSourceSpecific;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.DataSourceSpecific = (value == null || value == String.Empty) ? 
						null : System.Convert.ToString(value);
				}
			}
			

			/// <summary>
			/// This back-reference is set by the constructor, and every property reads and writes
			/// the entity through it.
			/// </summary>
			private esDocTypeFieldExternalLookup entity;
		}
		#endregion
		
	
		#region Query Logic
		/// <summary>
		/// Must run before the query loads: it routes the loaded table into OnQueryLoaded and gives
		/// the query this entity's connection.
		/// </summary>
		protected void InitQuery(esDocTypeFieldExternalLookupQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
	    }
		
		/// <summary>
		/// Fills this entity from the table, then throws if more than one row came back. For
		/// example, a filter that matches two rows fails after population instead of quietly
		/// keeping one. Otherwise it returns whether PopulateEntity found data.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeFieldExternalLookup can only hold one record of data");
			}
			
			return dataFound;
		}
		#endregion
		
		
	}
}
