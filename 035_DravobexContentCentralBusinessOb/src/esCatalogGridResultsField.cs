/*
 * Defines the abstract EntitySpaces entity for one grid-results field row, with nullable typed
 * properties for sixteen columns backed by the base row accessors. Loading by Id goes one of two
 * ways: a dynamic query from GetDynamicQuery, wired up by InitQuery so that OnQueryLoaded fills
 * the entity, or the stored procedure named by es.spLoadByPrimaryKey. Each typed setter raises
 * PropertyChanged when its base setter returns true. The nested esStrings wrapper, reached through
 * the lazily created str property, converts every column to and from text. SetProperty uses that
 * wrapper for string or null input and matches any other value on its exact runtime type.
 */
using System;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Serializable so the entity can be serialized with its row; the cached esStrings wrapper is
	/// excluded and rebuilt on demand.
	/// </summary>
	[Serializable]
	public abstract class esCatalogGridResultsField : EntitySpaces.Core.esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Re-exposes the members of CatalogGridResultsFieldMetadata.ColumnNames under this entity
		/// type by plain inheritance, adding nothing of its own.
		/// </summary>
		public class ColumnNames : CatalogGridResultsFieldMetadata.ColumnNames { }
		/// <summary>
		/// The base implementation yields no query, and LoadByPrimaryKeyDynamic dereferences the
		/// returned value. Dynamic loading therefore works only once a subclass returns a real
		/// esCatalogGridResultsFieldQuery here.
		/// </summary>
		protected virtual esCatalogGridResultsFieldQuery GetDynamicQuery()
		{
			return null;
		}

		public esCatalogGridResultsField()
		{
		}
		
		/// <summary>
		/// Wraps an existing DataRow through the base constructor instead of loading anything from
		/// the database.
		/// </summary>
		public esCatalogGridResultsField(System.Data.DataRow row) : base(row)
		{
		}
	
		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <remarks>
		/// Loads an entity from the database based on its primary key. If the primary key does
		/// not exist in the database, the entity object will be empty and the
		/// EntitySpaces.Interfaces.IEntity.RowCount property will return 0. Otherwise EntitySpaces.Interfaces.IEntity.RowCount
		/// returns 1.
		/// </remarks>
		/// <param name="id"></param>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// The access mode comes from the entity's current connection settings; any value other
			// than DynamicSQL falls through to the stored-procedure path.
			if (base.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same as the single-argument overload, except that the caller picks the access mode for
		/// this call instead of taking it from the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
            else
			    return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// For Load to fill this entity, the returned query must already have been passed to
			// InitQuery, which sets OnQueryLoaded as its load callback.
			esCatalogGridResultsFieldQuery query = this.GetDynamicQuery();
			// Builds a single equality filter on the Id column; at most one matching row is
			// accepted, because OnQueryLoaded throws on more.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			// The key is passed by parameter name, so "Id" has to line up with the parameter
			// declared by the procedure named in es.spLoadByPrimaryKey.
			parms.Add("Id", id);
			return base.Load(EntitySpaces.Interfaces.esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised by every typed property setter and by OnPropertyChanged. It stays null while no
		/// handler is attached, which is why each raise checks for null first.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Lets subclasses raise PropertyChanged for any property name they choose; it does nothing
		/// when no handler is attached.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	
		/// <summary>
		/// Applies each dictionary key as a property name through SetProperty, in the dictionary's
		/// enumeration order. A non-string key fails the foreach cast, and an unknown name throws
		/// partway through, leaving the earlier values already applied.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Makes sure a row exists before any assignment, so the first SetProperty on a fresh
			// entity calls AddNew.
			if (this.Row == null) this.AddNew();

			// Looks the name up among the metadata columns by property name; a miss falls through
			// to the raw DataRow check further down.
			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
				
			if (col != null)
			{
				// Strings and null go through the esStrings converters, which parse text into the
				// column type; null reaches those setters as a null string and clears the column.
				// Example: SetProperty("FieldOrder", "7") stores 7, while "" or null stores null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "UserId": this.str.UserId = (string)value; break;
						case "GridType": this.str.GridType = (string)value; break;
						case "CatalogId": this.str.CatalogId = (string)value; break;
						case "FieldOrder": this.str.FieldOrder = (string)value; break;
						case "SortIndex": this.str.SortIndex = (string)value; break;
						case "SortOrder": this.str.SortOrder = (string)value; break;
						case "GridColumnKey": this.str.GridColumnKey = (string)value; break;
						case "FieldType": this.str.FieldType = (string)value; break;
						case "DisplayInGrid": this.str.DisplayInGrid = (string)value; break;
						case "IsGroupBy": this.str.IsGroupBy = (string)value; break;
						case "IsFiltered": this.str.IsFiltered = (string)value; break;
						case "FilterCondition": this.str.FilterCondition = (string)value; break;
						case "FilterText": this.str.FilterText = (string)value; break;
						case "FilterNumeric": this.str.FilterNumeric = (string)value; break;
						case "FilterDate": this.str.FilterDate = (string)value; break;
					}
				}
				else
				{
					// Non-string values are stored only when their runtime type name matches the
					// column type exactly; anything else is silently ignored. Example: FieldOrder
					// given a long 7 is dropped, and so is SortIndex given a short.
					switch (name)
					{
						case "Id":
							
							// The type-name check comes before the unboxing cast to
							// Nullable<Guid>, so only a boxed Guid ever reaches the cast.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "UserId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Nullable<System.Guid>)value;
							break;
						case "CatalogId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CatalogId = (System.Nullable<System.Guid>)value;
							break;
						case "FieldOrder":
							
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.FieldOrder = (System.Nullable<int>)value;
							break;
						case "SortIndex":
							
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.SortIndex = (System.Nullable<int>)value;
							break;
						case "DisplayInGrid":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.DisplayInGrid = (System.Nullable<bool>)value;
							break;
						case "IsGroupBy":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IsGroupBy = (System.Nullable<bool>)value;
							break;
						case "IsFiltered":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IsFiltered = (System.Nullable<bool>)value;
							break;
						case "FilterNumeric":
							
							if (value == null || value.GetType().ToString() == "System.Decimal")
								this.FilterNumeric = (System.Nullable<decimal>)value;
							break;
						case "FilterDate":
							
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.FilterDate = (System.Nullable<System.DateTime>)value;
							break;
						// Unmatched names, including the six string-typed columns such as GridType
						// and FilterText, land here when given a non-string value and leave the
						// row unchanged.
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Columns that exist in the DataTable but not in the metadata are written straight
				// into the row, with no type conversion and no PropertyChanged event.
				this.Row[name] = value;
			}
			else
			{
				// The name is known to neither the metadata nor the underlying table, so the call
				// fails instead of dropping the value.
				throw new System.Exception("SetProperty Error: '" + name + "' not found");
			}				
		}

		/// <summary>
		/// Reads through the base typed getter; the type is nullable so that a database null comes
		/// back as null.
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid("Id");	
			}
			
			set
			{
				// PropertyChanged fires only when SetSystemGuid returns true, so whether assigning
				// the current value raises the event depends on that base method. The same pattern
				// repeats in every typed setter below.
				if(base.SetSystemGuid("Id", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
				}
			}
		}		
		
		virtual public System.Nullable<System.Guid> UserId
		{
			get
			{
				return base.GetSystemGuid("UserId");	
			}
			
			set
			{
				if(base.SetSystemGuid("UserId", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserId"));
				}
			}
		}		
		
		virtual public string GridType
		{
			get
			{
				return base.GetSystemString("GridType");	
			}
			
			set
			{
				if(base.SetSystemString("GridType", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("GridType"));
				}
			}
		}		
		
		virtual public System.Nullable<System.Guid> CatalogId
		{
			get
			{
				return base.GetSystemGuid("CatalogId");	
			}
			
			set
			{
				if(base.SetSystemGuid("CatalogId", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CatalogId"));
				}
			}
		}		
		
		virtual public System.Nullable<int> FieldOrder
		{
			get
			{
				return base.GetSystemInt32("FieldOrder");	
			}
			
			set
			{
				if(base.SetSystemInt32("FieldOrder", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FieldOrder"));
				}
			}
		}		
		
		virtual public System.Nullable<int> SortIndex
		{
			get
			{
				return base.GetSystemInt32("SortIndex");	
			}
			
			set
			{
				if(base.SetSystemInt32("SortIndex", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SortIndex"));
				}
			}
		}		
		
		virtual public string SortOrder
		{
			get
			{
				return base.GetSystemString("SortOrder");	
			}
			
			set
			{
				if(base.SetSystemString("SortOrder", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SortOrder"));
				}
			}
		}		
		
		virtual public string GridColumnKey
		{
			get
			{
				return base.GetSystemString("GridColumnKey");	
			}
			
			set
			{
				if(base.SetSystemString("GridColumnKey", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("GridColumnKey"));
				}
			}
		}		
		
		virtual public string FieldType
		{
			get
			{
				return base.GetSystemString("FieldType");	
			}
			
			set
			{
				if(base.SetSystemString("FieldType", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FieldType"));
				}
			}
		}		
		
		virtual public System.Nullable<bool> DisplayInGrid
		{
			get
			{
				return base.GetSystemBoolean("DisplayInGrid");	
			}
			
			set
			{
				if(base.SetSystemBoolean("DisplayInGrid", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DisplayInGrid"));
				}
			}
		}		
		
		virtual public System.Nullable<bool> IsGroupBy
		{
			get
			{
				return base.GetSystemBoolean("IsGroupBy");	
			}
			
			set
			{
				if(base.SetSystemBoolean("IsGroupBy", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsGroupBy"));
				}
			}
		}		
		
		virtual public System.Nullable<bool> IsFiltered
		{
			get
			{
				return base.GetSystemBoolean("IsFiltered");	
			}
			
			set
			{
				if(base.SetSystemBoolean("IsFiltered", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsFiltered"));
				}
			}
		}		
		
		virtual public string FilterCondition
		{
			get
			{
				return base.GetSystemString("FilterCondition");	
			}
			
			set
			{
				if(base.SetSystemString("FilterCondition", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FilterCondition"));
				}
			}
		}		
		
		virtual public string FilterText
		{
			get
			{
				return base.GetSystemString("FilterText");	
			}
			
			set
			{
				if(base.SetSystemString("FilterText", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FilterText"));
				}
			}
		}		
		
		virtual public System.Nullable<decimal> FilterNumeric
		{
			get
			{
				return base.GetSystemDecimal("FilterNumeric");	
			}
			
			set
			{
				if(base.SetSystemDecimal("FilterNumeric", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FilterNumeric"));
				}
			}
		}		
		
		virtual public System.Nullable<System.DateTime> FilterDate
		{
			get
			{
				return base.GetSystemDateTime("FilterDate");	
			}
			
			set
			{
				if(base.SetSystemDateTime("FilterDate", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FilterDate"));
				}
			}
		}		

		/// <summary>
		/// Browsable(false) hides it from property grids. It gives string access to every column
		/// through one cached esStrings instance per entity.
		/// </summary>
		[Browsable(false)]
		public esCatalogGridResultsField.esStrings str
		{
			get
			{
				// Created on first use. Because the backing field is NonSerialized, it is null
				// after deserialization and gets recreated here.
				if (esstrings == null)
				{
					esstrings = new esCatalogGridResultsField.esStrings(this);
				}

				return esstrings;
			}
		}
		
		/// <summary>
		/// Excluded from serialization: the wrapper holds only a reference back to this entity and
		/// can be rebuilt from it.
		/// </summary>
		[System.NonSerialized]
		private esCatalogGridResultsField.esStrings esstrings = null;
	
		/// <summary>
		/// Prepares a query to load into this entity. It must run before the query's Load;
		/// otherwise the results would not reach PopulateEntity and the query would not use this
		/// entity's connection.
		/// </summary>
		protected void InitQuery(esCatalogGridResultsFieldQuery query)
		{
            // Registers OnQueryLoaded as the callback that receives the loaded DataTable.
            query.OnLoadDelegate = new EntitySpaces.Interfaces.esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
            // Points the query at this entity's connection object.
            query.es.Connection = ((EntitySpaces.Core.IEntity)this).Connection;
            
		}


		/// <summary>
		/// DebuggerNonUserCode makes the debugger treat this callback as non-user code, so stepping
		/// passes over it.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			// Fills the entity from the table before counting rows, so when the error below is
			// thrown the entity already holds every returned row.
			bool val = this.PopulateEntity(table);

			// One entity holds one record, and more than one row throws. Zero rows is allowed: the
			// entity stays empty and the method returns whatever PopulateEntity returned.
			if (this.RowCount > 1)
			{
				throw new System.Exception("esCatalogGridResultsField can only hold one record of data");
			}

			return val;
		}
	
		
		/// <summary>
		/// Text view of the owning entity. Every getter formats the typed value and every setter
		/// parses text back, going through the entity's typed properties so that PropertyChanged
		/// still fires.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Keeps only a back-reference to the entity and holds no values itself, so every read
			/// reflects the entity's current row.
			/// </summary>
			public esStrings(esCatalogGridResultsField entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Null maps to String.Empty; otherwise Convert.ToString formats the Guid in
					// its default hyphenated 8-4-4-4-12 hex form.
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Null and the empty string both clear the column. Any other text, even
					// whitespace, is parsed, and a malformed Guid throws FormatException from the
					// Guid constructor.
					if (value != null && value.Length > 0)
					{
						entity.Id = new System.Nullable<System.Guid>(new System.Guid(value));
					}
					else
					{
						entity.Id = null;
					}
				}
			}
			
			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.UserId = new System.Nullable<System.Guid>(new System.Guid(value));
					}
					else
					{
						entity.UserId = null;
					}
				}
			}
			
			public System.String GridType
			{
				get
				{
					System.String data = entity.GridType;
					// For text columns, a stored empty string and a null both read back as
					// String.Empty, and writing String.Empty back stores null rather than an empty
					// string.
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.GridType = System.Convert.ToString(value);
					}
					else
					{
						entity.GridType = null;
					}
				}
			}
			
			public System.String CatalogId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.CatalogId;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.CatalogId = new System.Nullable<System.Guid>(new System.Guid(value));
					}
					else
					{
						entity.CatalogId = null;
					}
				}
			}
			
			public System.String FieldOrder
			{
				get
				{
					System.Nullable<System.Int32> data = entity.FieldOrder;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						// Convert.ToInt32 parses with the current culture: "12" sets 12, "12.5"
						// throws FormatException, and digits beyond the Int32 range throw
						// OverflowException.
						entity.FieldOrder = new System.Nullable<System.Int32>(System.Convert.ToInt32(value));
					}
					else
					{
						entity.FieldOrder = null;
					}
				}
			}
			
			public System.String SortIndex
			{
				get
				{
					System.Nullable<System.Int32> data = entity.SortIndex;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.SortIndex = new System.Nullable<System.Int32>(System.Convert.ToInt32(value));
					}
					else
					{
						entity.SortIndex = null;
					}
				}
			}
			
			public System.String SortOrder
			{
				get
				{
					System.String data = entity.SortOrder;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.SortOrder = System.Convert.ToString(value);
					}
					else
					{
						entity.SortOrder = null;
					}
				}
			}
			
			public System.String GridColumnKey
			{
				get
				{
					System.String data = entity.GridColumnKey;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.GridColumnKey = System.Convert.ToString(value);
					}
					else
					{
						entity.GridColumnKey = null;
					}
				}
			}
			
			public System.String FieldType
			{
				get
				{
					System.String data = entity.FieldType;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.FieldType = System.Convert.ToString(value);
					}
					else
					{
						entity.FieldType = null;
					}
				}
			}
			
			public System.String DisplayInGrid
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.DisplayInGrid;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						// Convert.ToBoolean accepts only "True" or "False", in any letter case and
						// with surrounding whitespace; "1" or "yes" throws FormatException.
						entity.DisplayInGrid = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
					}
					else
					{
						entity.DisplayInGrid = null;
					}
				}
			}
			
			public System.String IsGroupBy
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.IsGroupBy;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.IsGroupBy = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
					}
					else
					{
						entity.IsGroupBy = null;
					}
				}
			}
			
			public System.String IsFiltered
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.IsFiltered;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.IsFiltered = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
					}
					else
					{
						entity.IsFiltered = null;
					}
				}
			}
			
			public System.String FilterCondition
			{
				get
				{
					System.String data = entity.FilterCondition;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.FilterCondition = System.Convert.ToString(value);
					}
					else
					{
						entity.FilterCondition = null;
					}
				}
			}
			
			public System.String FilterText
			{
				get
				{
					System.String data = entity.FilterText;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.FilterText = System.Convert.ToString(value);
					}
					else
					{
						entity.FilterText = null;
					}
				}
			}
			
			public System.String FilterNumeric
			{
				get
				{
					System.Nullable<System.Decimal> data = entity.FilterNumeric;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						// Decimal text is parsed and formatted with the current culture. "1.5"
						// round-trips where the decimal separator is a dot, but may fail or change
						// meaning where it is a comma.
						entity.FilterNumeric = new System.Nullable<System.Decimal>(System.Convert.ToDecimal(value));
					}
					else
					{
						entity.FilterNumeric = null;
					}
				}
			}
			
			public System.String FilterDate
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.FilterDate;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						// Dates are parsed and formatted with the current culture. Text read from
						// the getter and written back within one culture keeps the value to the
						// second, but the default format drops milliseconds.
						entity.FilterDate = new System.Nullable<System.DateTime>(System.Convert.ToDateTime(value));
					}
					else
					{
						entity.FilterDate = null;
					}
				}
			}
			

			/// <summary>
			/// The entity this wrapper reads and writes; it is assigned only in the constructor.
			/// </summary>
			private esCatalogGridResultsField entity;
		}
	}
}
