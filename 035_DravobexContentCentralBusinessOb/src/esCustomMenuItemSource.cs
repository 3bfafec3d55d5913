/*
 * Base entity for a single CustomMenuItemSource row. It offers typed nullable properties over the
 * underlying DataRow, string-based views of the same values through str, and loading by primary
 * key. Setters write through the base class and raise PropertyChanged only when the base reports a
 * change. Setters for foreign-key columns also drop the cached related entity. Loading goes either
 * through a dynamic query from GetDynamicQuery, whose OnQueryLoaded callback rejects results with
 * more than one row, or through a stored procedure. SetProperty sends values by name to either the
 * string converters or the typed setters.
 */
using System;
using System.Data;
using System.Collections;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'CustomMenuItemSource' table
	/// </summary>
	[Serializable]
	public abstract class esCustomMenuItemSource : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		#region Custom Extended Functions
		
		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic calls Where on the result, so a subclass has
		/// to override this before dynamic loading can work.
		/// </summary>
		protected virtual esCustomMenuItemSourceQuery GetDynamicQuery() 
		{
			return null;
		}
		
		#endregion Custom Extended Functions

		public esCustomMenuItemSource()
		{
		}

		public esCustomMenuItemSource(DataRow row)
			: base(row)
		{
		}

        #region LoadBy... Methods

		/// <returns>Returns true upon success, false upon failure.</returns>
        public virtual bool LoadByPrimaryKey(System.Guid id)
        {
            // Uses the access type configured on the entity's connection.
            EntitySpaces.Interfaces.esSqlAccessType sqlAccessType = this.es.Connection.SqlAccessType;
            return this.LoadByPrimaryKey(sqlAccessType, id);
        }
        			
		/// <param name="sqlAccessType">An enum designating the access method to use, either DynamicSQL or StoredProcedure.</param>
		/// <returns>Returns true upon success, false upon failure.</returns>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
        {		
			// Any value other than DynamicSQL takes the stored-procedure path.
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
        }
		
		#region LoadByPrimaryKeyDynamic
		
        private bool LoadByPrimaryKeyDynamic(System.Guid id)
        {
            esCustomMenuItemSourceQuery query = this.GetDynamicQuery();
            // The == operator on the esQueryItem builds a WHERE condition on the Id column rather
            // than comparing values.
            query.Where(query.Id == id);
            return query.Load();
        }
		
		#endregion
        		
		
		#region LoadByPrimaryKeyStoredProcedure

        private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
        {
            esParameters parms = new esParameters();
			// The parameter is named "Id" to match the primary-key column.
			parms.Add("Id",id);
		
            return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
        }
			
		#endregion
		
		#endregion
		
		#region Properties


		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(CustomMenuItemSourceMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The base setter returns true only when it reports a change, so setting the same
				// value again raises no event.
				if(base.SetSystemGuid(CustomMenuItemSourceMetadata.ColumnNames.Id, value))
				{
					this.OnPropertyChanged(CustomMenuItemSourceMetadata.ColumnNames.Id);
				}
			}
		}
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		public virtual System.Nullable<System.Guid> CustomMenuItemId
		{
			get
			{
				return base.GetSystemGuid(CustomMenuItemSourceMetadata.ColumnNames.CustomMenuItemId);
			}
			
			set
			{
				if(base.SetSystemGuid(CustomMenuItemSourceMetadata.ColumnNames.CustomMenuItemId, value))
				{
					// The related CustomMenuItem cache is cleared and its change is announced
					// before the key column's, so bound views re-read the relation from the new
					// key.
					this._UpToCustomMenuItemByCustomMenuItemId = null;
					this.OnPropertyChanged("UpToCustomMenuItemByCustomMenuItemId");
					this.OnPropertyChanged(CustomMenuItemSourceMetadata.ColumnNames.CustomMenuItemId);
				}
			}
		}
		
		/// <summary>
		/// Maps to CustomMenuItemSource.Type
		/// </summary>
		public virtual System.String Type
		{
			get
			{
				return base.GetSystemString(CustomMenuItemSourceMetadata.ColumnNames.Type);
			}
			
			set
			{
				if(base.SetSystemString(CustomMenuItemSourceMetadata.ColumnNames.Type, value))
				{
					this.OnPropertyChanged(CustomMenuItemSourceMetadata.ColumnNames.Type);
				}
			}
		}
		
		/// <summary>
		/// Maps to CustomMenuItemSource.StaticValue
		/// </summary>
		public virtual System.String StaticValue
		{
			get
			{
				return base.GetSystemString(CustomMenuItemSourceMetadata.ColumnNames.StaticValue);
			}
			
			set
			{
				if(base.SetSystemString(CustomMenuItemSourceMetadata.ColumnNames.StaticValue, value))
				{
					this.OnPropertyChanged(CustomMenuItemSourceMetadata.ColumnNames.StaticValue);
				}
			}
		}
		
		/// <summary>
		/// Maps to CustomMenuItemSource.DocTypeFieldName
		/// </summary>
		public virtual System.String DocTypeFieldName
		{
			get
			{
				return base.GetSystemString(CustomMenuItemSourceMetadata.ColumnNames.DocTypeFieldName);
			}
			
			set
			{
				if(base.SetSystemString(CustomMenuItemSourceMetadata.ColumnNames.DocTypeFieldName, value))
				{
					this.OnPropertyChanged(CustomMenuItemSourceMetadata.ColumnNames.DocTypeFieldName);
				}
			}
		}
		
		/// <summary>
		/// Maps to CustomMenuItemSource.SystemFieldKey
		/// </summary>
		public virtual System.String SystemFieldKey
		{
			get
			{
				return base.GetSystemString(CustomMenuItemSourceMetadata.ColumnNames.SystemFieldKey);
			}
			
			set
			{
				if(base.SetSystemString(CustomMenuItemSourceMetadata.ColumnNames.SystemFieldKey, value))
				{
					this.OnPropertyChanged(CustomMenuItemSourceMetadata.ColumnNames.SystemFieldKey);
				}
			}
		}
		
		/// <summary>
		/// Maps to CustomMenuItemSource.UrlEncoded
		/// </summary>
		public virtual System.Boolean? UrlEncoded
		{
			get
			{
				return base.GetSystemBoolean(CustomMenuItemSourceMetadata.ColumnNames.UrlEncoded);
			}
			
			set
			{
				if(base.SetSystemBoolean(CustomMenuItemSourceMetadata.ColumnNames.UrlEncoded, value))
				{
					this.OnPropertyChanged(CustomMenuItemSourceMetadata.ColumnNames.UrlEncoded);
				}
			}
		}
		
		/// <summary>
		/// Maps to CustomMenuItemSource.ItemOrder
		/// </summary>
		public virtual System.Int32? ItemOrder
		{
			get
			{
				return base.GetSystemInt32(CustomMenuItemSourceMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(CustomMenuItemSourceMetadata.ColumnNames.ItemOrder, value))
				{
					this.OnPropertyChanged(CustomMenuItemSourceMetadata.ColumnNames.ItemOrder);
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> ExternalApplicationId
		{
			get
			{
				return base.GetSystemGuid(CustomMenuItemSourceMetadata.ColumnNames.ExternalApplicationId);
			}
			
			set
			{
				if(base.SetSystemGuid(CustomMenuItemSourceMetadata.ColumnNames.ExternalApplicationId, value))
				{
					// This follows the same pattern as CustomMenuItemId, dropping the cached
					// ExternalApplication for the old key.
					this._UpToExternalApplicationByExternalApplicationId = null;
					this.OnPropertyChanged("UpToExternalApplicationByExternalApplicationId");
					this.OnPropertyChanged(CustomMenuItemSourceMetadata.ColumnNames.ExternalApplicationId);
				}
			}
		}
		
		#endregion

		#region String Properties

		/// <summary>
		/// Hidden from designers. The wrapper is created on first use and then reused.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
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
		/// String views over the entity's typed properties. Getters turn null into String.Empty.
		/// Setters turn null or "" into null and parse anything else.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esCustomMenuItemSource entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Convert.ToString formats the Guid, and a missing value reads as "".
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// new Guid throws FormatException for text that is not a GUID.
					entity.Id = (value == null || value == System.String.Empty) ? (System.Nullable<System.Guid>)null : new System.Guid(value);
				}
			}
			
			public System.String CustomMenuItemId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.CustomMenuItemId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.CustomMenuItemId = (value == null || value == System.String.Empty) ? (System.Nullable<System.Guid>)null : new System.Guid(value);
				}
			}
			
			public System.String Type
			{
				get
				{
					System.String data = entity.Type;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// "" is written back as null, so a column holding an empty string reads as ""
					// and is stored as null if that value is assigned back.
					entity.Type = (value == null || value == System.String.Empty) ? (System.String)null : System.Convert.ToString(value);
				}
			}
			
			public System.String StaticValue
			{
				get
				{
					System.String data = entity.StaticValue;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.StaticValue = (value == null || value == System.String.Empty) ? (System.String)null : System.Convert.ToString(value);
				}
			}
			
			public System.String DocTypeFieldName
			{
				get
				{
					System.String data = entity.DocTypeFieldName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.DocTypeFieldName = (value == null || value == System.String.Empty) ? (System.String)null : System.Convert.ToString(value);
				}
			}
			
			public System.String SystemFieldKey
			{
				get
				{
					System.String data = entity.SystemFieldKey;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.SystemFieldKey = (value == null || value == System.String.Empty) ? (System.String)null : System.Convert.ToString(value);
				}
			}
			
			public System.String UrlEncoded
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.UrlEncoded;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts "True" or "False" in any letter case and throws
					// FormatException for other text, such as "1".
					entity.UrlEncoded = (value == null || value == System.String.Empty) ? (System.Nullable<System.Boolean>)null : System.Convert.ToBoolean(value);
				}
			}
			
			public System.String ItemOrder
			{
				get
				{
					System.Nullable<System.Int32> data = entity.ItemOrder;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// For example, "3" sets ItemOrder to 3 and "" clears it. Non-numeric text
					// throws FormatException, and values outside the Int32 range throw
					// OverflowException.
					entity.ItemOrder = (value == null || value == System.String.Empty) ? (System.Nullable<System.Int32>)null : System.Convert.ToInt32(value);
				}
			}
			
			public System.String ExternalApplicationId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ExternalApplicationId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.ExternalApplicationId = (value == null || value == System.String.Empty) ? (System.Nullable<System.Guid>)null : new System.Guid(value);
				}
			}
			
			/// <summary>
			/// Each str view points at exactly one entity.
			/// </summary>
			private esCustomMenuItemSource entity;
		}
		#endregion

		#region Advanced Persistence
		/// <summary>
		/// Called internally. You should not make use of this function.
		/// </summary>		
		protected void InitQuery(esCustomMenuItemSourceQuery query)
		{
			// Routes the query's result back into this entity and makes the query run on this
			// entity's connection.
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(this.OnQueryLoaded);
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		/// <summary>
		/// Called internally. You should not make use of this function.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is populated before the row count is checked, so a query matching two or
			// more rows fills the entity and then throws.
			bool retVal = this.PopulateEntity(table);			
			if(this.RowCount > 1)
			{
				throw new Exception("esCustomMenuItemSource can only hold one record of data");
			}
			return retVal;
		}
		
		#endregion
		
		/// <summary>
		/// Not serialized. After deserialization it is null and str builds a new one.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		
		#region Setting Protected Column Variables... to allow cascading updates
		
		/// <summary>
		/// Keys must be strings, or the foreach cast throws InvalidCastException. Values are
		/// applied one at a time through SetProperty.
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
			// Setting a property on an entity without a row starts a new record first.
			if (this.Row == null)
				this.AddNew();
			EntitySpaces.Interfaces.esColumnMetadata col = base.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Both null and strings go through the str converters. Null therefore clears any
				// column, and strings are parsed into the column's type. The check compares full
				// type names exactly.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{					
						case "Id": this.str.Id = (System.String)value; break;
						
						case "CustomMenuItemId": this.str.CustomMenuItemId = (System.String)value; break;
						
						case "Type": this.str.Type = (System.String)value; break;
						
						case "StaticValue": this.str.StaticValue = (System.String)value; break;
						
						case "DocTypeFieldName": this.str.DocTypeFieldName = (System.String)value; break;
						
						case "SystemFieldKey": this.str.SystemFieldKey = (System.String)value; break;
						
						case "UrlEncoded": this.str.UrlEncoded = (System.String)value; break;
						
						case "ItemOrder": this.str.ItemOrder = (System.String)value; break;
						
						case "ExternalApplicationId": this.str.ExternalApplicationId = (System.String)value; break;
						
						default:
							break;
					}
				}
				else
				{
					// Only values of exactly the column's type are assigned. Any other type is
					// skipped without an error. For example, a long 5 for ItemOrder is ignored
					// because its type name is System.Int64. The string columns do not appear here
					// because strings were already handled above.
					switch (name)
					{					
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						
						case "CustomMenuItemId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CustomMenuItemId = (System.Nullable<System.Guid>)value;
							break;
						
						case "UrlEncoded":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.UrlEncoded = (System.Nullable<System.Boolean>)value;
							break;
						
						case "ItemOrder":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (System.Nullable<System.Int32>)value;
							break;
						
						case "ExternalApplicationId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ExternalApplicationId = (System.Nullable<System.Guid>)value;
							break;
						
						default:
							break;
					}
				}
			}
			else
			{
				// A name missing from the metadata but present in the row's table is written
				// straight to the DataRow. Any other name throws.
				if(this.Row.Table.Columns.Contains(name))
				    this.Row[name] = value;
				else
			  	    throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion

		#region Derived Properties
		
		/// <summary>
		/// Cached related entities, cleared by the foreign-key setters. They are marked
		/// CLSCompliant(false) because visible identifiers that start with an underscore are not
		/// CLS-compliant.
		/// </summary>
		[CLSCompliant(false)]
		protected internal CustomMenuItem _UpToCustomMenuItemByCustomMenuItemId;
		[CLSCompliant(false)]
		protected internal ExternalApplication _UpToExternalApplicationByExternalApplicationId;
		#endregion
	}
}
