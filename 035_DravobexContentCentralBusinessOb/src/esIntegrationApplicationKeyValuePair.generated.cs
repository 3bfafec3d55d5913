/*
 * Abstract EntitySpaces entity for one IntegrationApplicationKeyValuePair row. A row is a setting
 * keyed by an application Guid plus a string Key, and it carries lock columns and typed value
 * columns for bool, int, date-time and string. LoadByPrimaryKey needs both key parts and chooses
 * dynamic SQL or a stored procedure from the access type. OnQueryLoaded, wired in by InitQuery,
 * fills the entity and refuses more than one row. Typed properties go through the base getters and
 * setters and raise PropertyChanged on change; changing IntegrationApplicationId also drops the
 * cached parent IntegrationApplication. The nested esStrings view parses and formats every column
 * as text and carries string input from SetProperty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Data.SqlTypes;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Each Value column is its own nullable slot; setting one through this class never clears or
	/// checks the others.
	/// </summary>
	[Serializable]
	abstract public class esIntegrationApplicationKeyValuePair : esEntity, INotifyPropertyChanged
	{
		public esIntegrationApplicationKeyValuePair()
		{

		}	
	
		public esIntegrationApplicationKeyValuePair(DataRow row)
			: base(row)
		{
	
		}	

		/// <summary>
		/// The dynamic load path calls Where on the returned query, so with this base version
		/// returning null that path depends on a derived class overriding it.
		/// </summary>
		protected virtual esIntegrationApplicationKeyValuePairQuery GetDynamicQuery()
		{
			return null;
		}	
	
		/// <summary>
		/// Loads an entity from the persistent storage by its primary key.
		/// </summary>
		/// <param name="integrationApplicationId">The owning application's key.</param>
		/// <param name="key">The setting's key.</param>
		/// <returns>True on success, false on failure.</returns>
		virtual public bool LoadByPrimaryKey(System.Guid integrationApplicationId, System.String key)
		{
			// Any access type other than DynamicSQL falls to the stored procedure.
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL) 
			{
				return LoadByPrimaryKeyDynamic(integrationApplicationId, key);
			}
			else
			{
				return LoadByPrimaryKeyStoredProcedure(integrationApplicationId, key);
			}
				
		}

		/// <summary>
		/// Loads an entity from the persistent storage by its primary key.
		/// </summary>
		/// <param name="sqlAccessType">Selects dynamic SQL or the stored procedure.</param>
		/// <param name="integrationApplicationId">The owning application's key.</param>
		/// <param name="key">The setting's key.</param>
		/// <returns>True on success, false on failure.</returns>
		virtual public bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid integrationApplicationId, System.String key)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL) 
			{
				return LoadByPrimaryKeyDynamic(integrationApplicationId, key);
			}
			else
			{
				return LoadByPrimaryKeyStoredProcedure(integrationApplicationId, key);
			}
				
		}
		
		#region Dynamic Load By Primary Key
	
		private bool LoadByPrimaryKeyDynamic(System.Guid integrationApplicationId, System.String key)
		{
			esIntegrationApplicationKeyValuePairQuery query = this.GetDynamicQuery();
			// Both key conditions go to Where so that only the row matching the pair is selected;
			// the result is whatever query.Load reports.
			query.Where(query.IntegrationApplicationId == integrationApplicationId, query.Key == key);
			return query.Load();
		}

		#endregion
		
		#region Stored Procedure Load By Primary Key
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid integrationApplicationId, System.String key)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			// Both parts of the composite key are sent, under names that have to match the
			// parameters the stored procedure declares.
			parms.Add("IntegrationApplicationId", integrationApplicationId);
			parms.Add("Key", key);
					return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
		
		#endregion	

		
		#region UpToIntegrationApplicationByIntegrationApplicationId - FK_IntegrationApplicationKeyValuePair_IntegrationApplication
		
		/// <summary>
		/// Cached parent entity for this row's IntegrationApplicationId; the setter of that
		/// property clears it whenever the key changes, so a parent belonging to the old key is not
		/// kept.
		/// </summary>
		[CLSCompliant(false)]
		internal protected IntegrationApplication _UpToIntegrationApplicationByIntegrationApplicationId;
		#endregion

		
		/// <summary>
		/// Entries are applied in turn, so an unknown name throws after the earlier entries have
		/// already been written.
		/// </summary>
		override public void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		override public void SetProperty(string name, object value)
		{
			// AddNew gives a fresh entity a row before any column is written.
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata colMetadata = this.Meta.Columns.FindByPropertyName(name);
			if (colMetadata != null)
			{
				// For example, SetProperty("ValueInt", "42") goes through str.ValueInt, which
				// calls Convert.ToInt32 and stores 42, while SetProperty("Locked", "") stores
				// null.
				if (value == null || value.GetType().ToString() == "System.String")
				{					
					// Use the strongly typed property
					switch (name)
					{
						
						case "IntegrationApplicationId": this.str.IntegrationApplicationId = (string)value; break;
						                        
						case "Key": this.str.Key = (string)value; break;
						                        
						case "Locked": this.str.Locked = (string)value; break;
				
						case "LockedUtc": this.str.LockedUtc = (string)value; break;
	
						case "ValueBool": this.str.ValueBool = (string)value; break;
				
						case "ValueInt": this.str.ValueInt = (string)value; break;
				
						case "ValueDateTime": this.str.ValueDateTime = (string)value; break;
				
						case "ValueString": this.str.ValueString = (string)value; break;
				                        					
						default: break;
					}
				}				
				else
				{
					// Typed values must match the column type exactly: SetProperty("ValueInt",
					// 42L) passes a System.Int64, matches no case and is ignored. Key and
					// ValueString have no case here, so non-string values for them are dropped
					// without error.
					switch (name)
					{
						
						case "IntegrationApplicationId": 
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.IntegrationApplicationId = (System.Nullable<System.Guid>)value;
							break;
					
						case "Locked": 
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Locked = (System.Nullable<System.Boolean>)value;
							break;
					
						case "LockedUtc": 
							
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.LockedUtc = (System.Nullable<System.DateTime>)value;
							break;
					
						case "ValueBool": 
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.ValueBool = (System.Nullable<System.Boolean>)value;
							break;
					
						case "ValueInt": 
							
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ValueInt = (System.Nullable<System.Int32>)value;
							break;
					
						case "ValueDateTime": 
							
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.ValueDateTime = (System.Nullable<System.DateTime>)value;
							break;
					
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				this.Row[name] = value;
			}
			else
			{
				// Reached only when the name is neither a mapped property nor a column of the
				// row's table.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		/// <summary>
		/// Common Language Specification (CLS) Compliant: Maps to IntegrationApplicationId
		/// </summary>
		virtual public System.Nullable<System.Guid> IntegrationApplicationId
		{
			get
			{
				return base.GetSystemGuid(IntegrationApplicationKeyValuePairMetadata.ColumnNames.IntegrationApplicationId);
			}
			
			set
			{
				// On a real change the cached parent is cleared first, and listeners are told
				// about the parent property before the key itself, so the two notifications always
				// come in that order.
				if(base.SetSystemGuid(IntegrationApplicationKeyValuePairMetadata.ColumnNames.IntegrationApplicationId, value))
				{
					this._UpToIntegrationApplicationByIntegrationApplicationId = null;
					this.OnPropertyChanged("UpToIntegrationApplicationByIntegrationApplicationId");
					if(PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(IntegrationApplicationKeyValuePairMetadata.PropertyNames.IntegrationApplicationId));
				}
			}
		}
		
		/// <summary>
		/// Common Language Specification (CLS) Compliant: Maps to Key
		/// </summary>
		virtual public System.String Key
		{
			get
			{
				return base.GetSystemString(IntegrationApplicationKeyValuePairMetadata.ColumnNames.Key);
			}
			
			set
			{
				// Changing Key leaves the cached parent alone, because only
				// IntegrationApplicationId takes part in that foreign key.
				if(base.SetSystemString(IntegrationApplicationKeyValuePairMetadata.ColumnNames.Key, value))
					if(PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(IntegrationApplicationKeyValuePairMetadata.PropertyNames.Key));
			}
		}
		
		/// <summary>
		/// Common Language Specification (CLS) Compliant: Maps to Locked
		/// </summary>
		virtual public System.Nullable<System.Boolean> Locked
		{
			get
			{
				return base.GetSystemBoolean(IntegrationApplicationKeyValuePairMetadata.ColumnNames.Locked);
			}
			
			set
			{
				if(base.SetSystemBoolean(IntegrationApplicationKeyValuePairMetadata.ColumnNames.Locked, value))
					if(PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(IntegrationApplicationKeyValuePairMetadata.PropertyNames.Locked));
			}
		}
		
		/// <summary>
		/// Common Language Specification (CLS) Compliant: Maps to LockedUtc
		/// </summary>
		virtual public System.Nullable<System.DateTime> LockedUtc
		{
			get
			{
				return base.GetSystemDateTime(IntegrationApplicationKeyValuePairMetadata.ColumnNames.LockedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(IntegrationApplicationKeyValuePairMetadata.ColumnNames.LockedUtc, value))
					if(PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(IntegrationApplicationKeyValuePairMetadata.PropertyNames.LockedUtc));
			}
		}
		
		/// <summary>
		/// Common Language Specification (CLS) Compliant: Maps to ValueBool
		/// </summary>
		virtual public System.Nullable<System.Boolean> ValueBool
		{
			get
			{
				return base.GetSystemBoolean(IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueBool);
			}
			
			set
			{
				if(base.SetSystemBoolean(IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueBool, value))
					if(PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(IntegrationApplicationKeyValuePairMetadata.PropertyNames.ValueBool));
			}
		}
		
		/// <summary>
		/// Common Language Specification (CLS) Compliant: Maps to ValueInt
		/// </summary>
		virtual public System.Nullable<System.Int32> ValueInt
		{
			get
			{
				return base.GetSystemInt32(IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueInt);
			}
			
			set
			{
				if(base.SetSystemInt32(IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueInt, value))
					if(PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(IntegrationApplicationKeyValuePairMetadata.PropertyNames.ValueInt));
			}
		}
		
		/// <summary>
		/// Common Language Specification (CLS) Compliant: Maps to ValueDateTime
		/// </summary>
		virtual public System.Nullable<System.DateTime> ValueDateTime
		{
			get
			{
				return base.GetSystemDateTime(IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueDateTime);
			}
			
			set
			{
				if(base.SetSystemDateTime(IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueDateTime, value))
					if(PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(IntegrationApplicationKeyValuePairMetadata.PropertyNames.ValueDateTime));
			}
		}
		
		/// <summary>
		/// Common Language Specification (CLS) Compliant: Maps to ValueString
		/// </summary>
		virtual public System.String ValueString
		{
			get
			{
				return base.GetSystemString(IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueString);
			}
			
			set
			{
				if(base.SetSystemString(IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueString, value))
					if(PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(IntegrationApplicationKeyValuePairMetadata.PropertyNames.ValueString));
			}
		}
		
		/// <summary>
		/// Hidden from property browsers and created on first use; the backing field is not
		/// serialized, so it is rebuilt after deserialization.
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
		
		[NonSerialized]
		private esStrings esstrings;

		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esIntegrationApplicationKeyValuePair entity)
			{
				this.entity = entity;
			}
			
				
			public System.String IntegrationApplicationId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.IntegrationApplicationId;
					if (data == null) 
					{
						return String.Empty;
					}
					
					// A Guid is formatted in the hyphenated 32-digit form, which the setter's Guid
					// constructor accepts.
					return Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.IntegrationApplicationId = null;
					else 
						entity.IntegrationApplicationId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
				
			public System.String Key
			{
				get
				{
					System.String data = entity.Key;
					if (data == null) 
					{
						return String.Empty;
					}
					
					return Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Key = null;
					else 
						entity.Key = Convert.ToString(value);
				}
			}
				
			public System.String Locked
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.Locked;
					if (data == null) 
					{
						return String.Empty;
					}
					
					return Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Locked = null;
					else 
						entity.Locked = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
				
			public System.String LockedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.LockedUtc;
					if (data == null) 
					{
						return String.Empty;
					}
					
					// Formatted with the thread's current culture, and the setter parses with that
					// same culture, so text round-trips only while the culture does not change.
					return Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.LockedUtc = null;
					else 
						entity.LockedUtc = new System.Nullable<System.DateTime>(System.Convert.ToDateTime(value));
				}
			}
				
			public System.String ValueBool
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.ValueBool;
					if (data == null) 
					{
						return String.Empty;
					}
					
					return Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ValueBool = null;
					else 
						entity.ValueBool = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
				
			public System.String ValueInt
			{
				get
				{
					System.Nullable<System.Int32> data = entity.ValueInt;
					if (data == null) 
					{
						return String.Empty;
					}
					
					return Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ValueInt = null;
					else 
						entity.ValueInt = new System.Nullable<System.Int32>(System.Convert.ToInt32(value));
				}
			}
				
			public System.String ValueDateTime
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.ValueDateTime;
					if (data == null) 
					{
						return String.Empty;
					}
					
					return Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ValueDateTime = null;
					else 
						entity.ValueDateTime = new System.Nullable<System.DateTime>(System.Convert.ToDateTime(value));
				}
			}
				
			public System.String ValueString
			{
				get
				{
					System.String data = entity.ValueString;
					if (data == null) 
					{
						return String.Empty;
					}
					
					return Convert.ToString(data);
				}
				
				set
				{
					// Through this view an empty string cannot be stored: "" becomes null.
					if(value == null || value.Length == 0) 
						entity.ValueString = null;
					else 
						entity.ValueString = Convert.ToString(value);
				}
			}
			

			private esIntegrationApplicationKeyValuePair entity;
		}
		
		///////////////////////////////////////////////////////////////////////////////
		/// Helper methods for retrieving the proper query object.
		///////////////////////////////////////////////////////////////////////////////
		protected void InitQuery(esIntegrationApplicationKeyValuePairQuery query)
		{
			// The query gets this entity's connection, and OnQueryLoaded becomes its load callback
			// so that results fill this entity.
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
				
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is populated before the count check, so a two-row result is loaded and
			// then refused by the exception.
			bool val = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esIntegrationApplicationKeyValuePair can only hold one record of data");
			}

			return val;
		}
	}
}
