/*
 * Abstract base for one CustomMenuItemv7Source row. Each typed nullable property reads and writes
 * a column through the base Get/Set helpers. PropertyChanged is raised only when the base setter
 * reports a change. The two foreign-key setters also drop the cached related entity. SetProperty
 * routes by name to either the string-converting str accessor or the typed properties. A primary
 * key load uses either a dynamic query or the load-by-key stored procedure. Both paths fill this
 * entity, and OnQueryLoaded rejects results with more than one row.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esCustomMenuItemv7Source : EntitySpaces.Core.esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		public esCustomMenuItemv7Source()
		{
		}
	
		/// <summary>
		/// Wraps an existing DataRow instead of starting empty.
		/// </summary>
		public esCustomMenuItemv7Source(DataRow row)
			: base(row)
		{
		}
	
	    /// <summary>
	    /// Cached related entities. Each is cleared when its foreign key column (CustomMenuItemv7Id
	    /// or ExternalApplicationId) changes value.
	    /// </summary>
	    [System.CLSCompliant(false)]
		protected internal CustomMenuItemv7 _UpToCustomMenuItemv7ByCustomMenuItemv7Id;
		[System.CLSCompliant(false)]
		protected internal ExternalApplication _UpToExternalApplicationByExternalApplicationId;
		
	#region LoadByPrimaryKey
	
		/// <summary>
		/// The path is chosen from the connection. Any access type other than DynamicSQL goes to
		/// the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{	
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
	
		/// <summary>
		/// Lets the caller choose the access type instead of taking it from the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
	
		/// <summary>
		/// This path depends on a derived class overriding GetDynamicQuery. The base version
		/// returns null.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esCustomMenuItemv7SourceQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
	
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// The parameter name "Id" matches the primary key column name.
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
	#endregion
	
        #region IEntity Members
        #region INotifyPropertyChanged Members
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    
        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event field is null, so nothing is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    	
        /// <summary>
        /// Keys are applied in the dictionary's enumeration order. If one name is unknown,
        /// SetProperty throws and the values already applied stay set.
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
            // Creates a row first so the setters below have storage to write into.
            if (this.Row == null) this.AddNew();
			
            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null) 
            {                     
				// A null or string value goes through the str accessor, which parses it. For
				// example, "5" for ItemOrder becomes 5 through Convert.ToInt32. A null or empty
				// string clears the column to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;							
						case "CustomMenuItemv7Id": this.str.CustomMenuItemv7Id = (string)value; break;							
						case "Type": this.str.Type = (string)value; break;							
						case "StaticValue": this.str.StaticValue = (string)value; break;							
						case "DocTypeFieldName": this.str.DocTypeFieldName = (string)value; break;							
						case "SystemFieldKey": this.str.SystemFieldKey = (string)value; break;							
						case "UrlEncoded": this.str.UrlEncoded = (string)value; break;							
						case "ItemOrder": this.str.ItemOrder = (string)value; break;							
						case "ExternalApplicationId": this.str.ExternalApplicationId = (string)value; break;	
					
						default:
							break;
					}
				}
				else
				{
					// A typed value is written only when its exact runtime type name matches. For
					// example, a long 5 for ItemOrder is silently ignored. The four string columns
					// have no case here, so a non-string value for them is also ignored.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;						
							break;
						case "CustomMenuItemv7Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CustomMenuItemv7Id = (System.Guid?)value;						
							break;
						case "UrlEncoded":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.UrlEncoded = (System.Boolean?)value;						
							break;
						case "ItemOrder":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (System.Int32?)value;						
							break;
						case "ExternalApplicationId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ExternalApplicationId = (System.Guid?)value;						
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Names missing from the metadata but present in the DataTable are written raw,
				// with no conversion or change notification.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
        }
        #endregion
    	
		/// <summary>
		/// Each setter below raises PropertyChanged only when the base SetSystem* call returns
		/// true, meaning the stored value changed.
		/// </summary>
		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(CustomMenuItemv7SourceMetadata.ColumnNames.Id);				
			}
			set
			{
				if(base.SetSystemGuid(CustomMenuItemv7SourceMetadata.ColumnNames.Id, value))
					OnPropertyChanged("Id");
			}
		}		
		/// <summary>
		/// When the key changes, the cached CustomMenuItemv7 is cleared. Notifications go out for
		/// both the related-entity property and the key.
		/// </summary>
		public virtual System.Guid? CustomMenuItemv7Id
		{
			get
			{
				return base.GetSystemGuid(CustomMenuItemv7SourceMetadata.ColumnNames.CustomMenuItemv7Id);				
			}
			set
			{
				if(base.SetSystemGuid(CustomMenuItemv7SourceMetadata.ColumnNames.CustomMenuItemv7Id, value))
				{
					this._UpToCustomMenuItemv7ByCustomMenuItemv7Id = null;
					this.OnPropertyChanged("UpToCustomMenuItemv7ByCustomMenuItemv7Id");
					this.OnPropertyChanged("CustomMenuItemv7Id");
				}
			}
		}		
		/// <summary>
		/// Static, DocTypeField, SystemField
		/// </summary>
		public virtual System.String Type
		{
			get
			{
				return base.GetSystemString(CustomMenuItemv7SourceMetadata.ColumnNames.Type);				
			}
			set
			{
				if(base.SetSystemString(CustomMenuItemv7SourceMetadata.ColumnNames.Type, value))
					OnPropertyChanged("Type");
			}
		}		
		public virtual System.String StaticValue
		{
			get
			{
				return base.GetSystemString(CustomMenuItemv7SourceMetadata.ColumnNames.StaticValue);				
			}
			set
			{
				if(base.SetSystemString(CustomMenuItemv7SourceMetadata.ColumnNames.StaticValue, value))
					OnPropertyChanged("StaticValue");
			}
		}		
		public virtual System.String DocTypeFieldName
		{
			get
			{
				return base.GetSystemString(CustomMenuItemv7SourceMetadata.ColumnNames.DocTypeFieldName);				
			}
			set
			{
				if(base.SetSystemString(CustomMenuItemv7SourceMetadata.ColumnNames.DocTypeFieldName, value))
					OnPropertyChanged("DocTypeFieldName");
			}
		}		
		public virtual System.String SystemFieldKey
		{
			get
			{
				return base.GetSystemString(CustomMenuItemv7SourceMetadata.ColumnNames.SystemFieldKey);				
			}
			set
			{
				if(base.SetSystemString(CustomMenuItemv7SourceMetadata.ColumnNames.SystemFieldKey, value))
					OnPropertyChanged("SystemFieldKey");
			}
		}		
		public virtual System.Boolean? UrlEncoded
		{
			get
			{
				return base.GetSystemBoolean(CustomMenuItemv7SourceMetadata.ColumnNames.UrlEncoded);				
			}
			set
			{
				if(base.SetSystemBoolean(CustomMenuItemv7SourceMetadata.ColumnNames.UrlEncoded, value))
					OnPropertyChanged("UrlEncoded");
			}
		}		
		/// <summary>
		/// Ordering of display. Defaults to 1.
		/// </summary>
		public virtual System.Int32? ItemOrder
		{
			get
			{
				return base.GetSystemInt32(CustomMenuItemv7SourceMetadata.ColumnNames.ItemOrder);				
			}
			set
			{
				if(base.SetSystemInt32(CustomMenuItemv7SourceMetadata.ColumnNames.ItemOrder, value))
					OnPropertyChanged("ItemOrder");
			}
		}		
		/// <summary>
		/// Same pattern as CustomMenuItemv7Id: a changed key clears the cached ExternalApplication
		/// and raises both notifications.
		/// </summary>
		public virtual System.Guid? ExternalApplicationId
		{
			get
			{
				return base.GetSystemGuid(CustomMenuItemv7SourceMetadata.ColumnNames.ExternalApplicationId);				
			}
			set
			{
				if(base.SetSystemGuid(CustomMenuItemv7SourceMetadata.ColumnNames.ExternalApplicationId, value))
				{
					this._UpToExternalApplicationByExternalApplicationId = null;
					this.OnPropertyChanged("UpToExternalApplicationByExternalApplicationId");
					this.OnPropertyChanged("ExternalApplicationId");
				}
			}
		}		
	
	#region String Properties
	
		/// <summary>
		/// Created on first access. Because the backing field is NonSerialized, it is null after
		/// deserialization and gets rebuilt here.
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
		
		[System.NonSerialized]
		private esStrings esstrings;
		
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esCustomMenuItemv7Source entity)
			{
				this.entity = entity;
			}
			
			private esCustomMenuItemv7Source entity;
			
			/// <summary>
			/// Getters return an empty string for null. Setters turn null or empty text into null
			/// and otherwise call the Guid constructor, which throws FormatException for malformed
			/// text.
			/// </summary>
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String CustomMenuItemv7Id
			{
				get
				{
					System.Guid? data = entity.CustomMenuItemv7Id;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.CustomMenuItemv7Id = null;
					else
						entity.CustomMenuItemv7Id = new System.Guid(value);
				}
			}
			
			/// <summary>
			/// An empty string is stored as null, so an empty Type cannot be written through str.
			/// </summary>
			public System.String Type
			{
				get
				{
					System.String data = entity.Type;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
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
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.StaticValue = null;
					else
						entity.StaticValue = Convert.ToString(value);
				}
			}
			
			public System.String DocTypeFieldName
			{
				get
				{
					System.String data = entity.DocTypeFieldName;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DocTypeFieldName = null;
					else
						entity.DocTypeFieldName = Convert.ToString(value);
				}
			}
			
			public System.String SystemFieldKey
			{
				get
				{
					System.String data = entity.SystemFieldKey;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.SystemFieldKey = null;
					else
						entity.SystemFieldKey = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// Convert.ToBoolean accepts "true" or "false" in any case. Text such as "1" throws
			/// FormatException.
			/// </summary>
			public System.String UrlEncoded
			{
				get
				{
					System.Boolean? data = entity.UrlEncoded;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.UrlEncoded = null;
					else
						entity.UrlEncoded = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// Convert.ToInt32 parses with the current culture. For example, "12" gives 12,
			/// non-numeric text throws FormatException, and values outside Int32 throw
			/// OverflowException.
			/// </summary>
			public System.String ItemOrder
			{
				get
				{
					System.Int32? data = entity.ItemOrder;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.ItemOrder = null;
					else
						entity.ItemOrder = Convert.ToInt32(value);
				}
			}
			
			public System.String ExternalApplicationId
			{
				get
				{
					System.Guid? data = entity.ExternalApplicationId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.ExternalApplicationId = null;
					else
						entity.ExternalApplicationId = new System.Guid(value);
				}
			}
			
		}
	
	#endregion

		#region Query Logic
		/// <summary>
		/// Returns null here. Derived classes supply a query that InitQuery has wired to this
		/// entity.
		/// </summary>
		protected virtual esCustomMenuItemv7SourceQuery GetDynamicQuery()
		{
			return null;
		}
		
		/// <summary>
		/// Connects the query's load callback and connection to this entity, so loading the query
		/// fills this entity.
		/// </summary>
		protected void InitQuery(esCustomMenuItemv7SourceQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		       
		/// <summary>
		/// The entity is populated before the row count is checked, so a result with two or more
		/// rows throws after the data has already been loaded.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esCustomMenuItemv7Source can only hold one record of data");
			}	

			return dataFound;
		}
		#endregion
	}
}
