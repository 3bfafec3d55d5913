using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocTypeDefaultUserSearchResultField : esEntity, INotifyPropertyChanged
	{
		public esDocTypeDefaultUserSearchResultField()
		{
		}
		
		public esDocTypeDefaultUserSearchResultField(DataRow row)
			: base(row)
		{
		}
		
	#region UpToDocTypeFieldByDocTypeFieldId - M:1 - FK_DocTypeDefaultUserSearchResultField_DocTypeField
		
		/// <summary>
		/// Cached related DocTypeField for DocTypeFieldId. The DocTypeFieldId setter clears it
		/// whenever the key changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected DocTypeField _UpToDocTypeFieldByDocTypeFieldId;
	#endregion
	
	#region UpToUserByUserId - M:1 - FK_DocTypeDefaultUserSearchResultField_User
		
		/// <summary>
		/// Cached related User for UserId. The UserId setter clears it when the key changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected User _UpToUserByUserId;
	#endregion

		/// <summary>
		/// Not serialized. The str getter rebuilds it on first use after deserialization because it
		/// checks for null.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		
		/// <summary>
		/// Returns null in this class. The dynamic load path calls Where on the result, so that
		/// path needs an override that returns a query.
		/// </summary>
		protected virtual esDocTypeDefaultUserSearchResultFieldQuery GetDynamicQuery()
		{
			return null;
		}
		
		/// <summary>
		/// Loads an entity by primary key
		/// 	- Loads an entity via the Dynamic API (esSqlAccessType.DynamicSQL)
		/// 	- Loads an entity via the Stored Procedures (esSqlAccessType.StoredProcedure)
		/// </summary>
		/// <param name="id"></param>
		/// <remarks>Uses the PrimaryKeys of this entity to execute the Load</remarks>
		/// <returns>Returns true on success, false on failure.</returns>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// The connection's configured access type picks the path; the overload below takes it
			// as an argument instead.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity by primary key
		/// 	- Loads an entity via the Dynamic API (esSqlAccessType.DynamicSQL)
		/// 	- Loads an entity via the Stored Procedures (esSqlAccessType.StoredProcedure)
		/// </summary>
		/// <param name="sqlAccessType">An override of the global sql access type.</param>
		/// <param name="id"></param>
		/// <remarks>Uses the PrimaryKeys of this entity to execute the Load</remarks>
		/// <returns>Returns true on success, false on failure.</returns>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// Filters on the Id column and loads through the query. The query's load delegate
			// reports whether a row was found.
			esDocTypeDefaultUserSearchResultFieldQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" must match the stored procedure's parameter.
			parms.Add("Id", id);
			
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the event only when there are subscribers. The property setters also test for
		/// subscribers before calling it.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		#region Properties

		public override void SetProperties(IDictionary values)
		{
			// Keys must be strings, or the foreach cast throws. Each pair goes through SetProperty
			// in key order.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		public override void SetProperty(string name, object value)
		{
			// With no row yet, AddNew creates one so the value has somewhere to go.
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null also takes this branch, so null reaches the str setter, which turns null
				// into a null property. A string such as "12" for FieldOrder is parsed there into
				// 12.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "UserId": this.str.UserId = (string)value; break;
						case "FieldOrder": this.str.FieldOrder = (string)value; break;
						case "SortIndex": this.str.SortIndex = (string)value; break;
						case "SortOrder": this.str.SortOrder = (string)value; break;
						case "FromAdmin": this.str.FromAdmin = (string)value; break;
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break;
					}
				}
				else
				{
					// A typed value is assigned only when its runtime type matches exactly. For
					// example, a long 5 for FieldOrder matches no case and is ignored. SortOrder
					// has no case here, so a non-string value for it is dropped as well.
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
						case "FieldOrder":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.FieldOrder = (System.Int32?)value;
							break;
						case "SortIndex":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.SortIndex = (System.Int32?)value;
							break;
						case "FromAdmin":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.FromAdmin = (System.Boolean?)value;
							break;
						case "DocTypeFieldId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Guid?)value;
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
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
	
		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The base setter's result decides whether PropertyChanged fires, so only a true
				// result notifies listeners.
				if(base.SetSystemGuid(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.Id, value))
				{
					if (PropertyChanged != null) OnPropertyChanged("Id");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> UserId
		{
			get
			{
				return base.GetSystemGuid(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.UserId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.UserId, value))
				{
					// Clearing the cached User keeps an object loaded for the old UserId from
					// being served. The UpToUserByUserId notification is sent before UserId's.
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					
					if (PropertyChanged != null) OnPropertyChanged("UserId");
				}
			}
		}
		
		public virtual System.Nullable<System.Int32> FieldOrder
		{
			get
			{
				return base.GetSystemInt32(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.FieldOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.FieldOrder, value))
				{
					if (PropertyChanged != null) OnPropertyChanged("FieldOrder");
				}
			}
		}
		
		public virtual System.Nullable<System.Int32> SortIndex
		{
			get
			{
				return base.GetSystemInt32(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.SortIndex);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.SortIndex, value))
				{
					if (PropertyChanged != null) OnPropertyChanged("SortIndex");
				}
			}
		}
		
		public virtual System.String SortOrder
		{
			get
			{
				return base.GetSystemString(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.SortOrder);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.SortOrder, value))
				{
					if (PropertyChanged != null) OnPropertyChanged("SortOrder");
				}
			}
		}
		
		public virtual System.Nullable<System.Boolean> FromAdmin
		{
			get
			{
				return base.GetSystemBoolean(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.FromAdmin);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.FromAdmin, value))
				{
					if (PropertyChanged != null) OnPropertyChanged("FromAdmin");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.DocTypeFieldId, value))
				{
					// Same pattern as UserId: the cached DocTypeField is dropped and
					// UpToDocTypeFieldByDocTypeFieldId is announced before DocTypeFieldId.
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					
					if (PropertyChanged != null) OnPropertyChanged("DocTypeFieldId");
				}
			}
		}
		#endregion
		
		#region String Properties
		
		/// <summary>
		///  This method provides access to the Properties by string convention instead of
		///  by the "strongly typed" Properties.  
		///
		///  throws Exception if the invariant value doesn't match the Properties value type
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// Created lazily and kept for the entity's lifetime.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}

				return esstrings;
			}
		}
		
		[Serializable]
		sealed public class esStrings
		{		
			public esStrings(esDocTypeDefaultUserSearchResultField entity)
			{
				this.entity = entity;
			}

			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// A null value reads as an empty string; otherwise the Guid is converted to
					// its text form.
					if (!data.HasValue) return string.Empty;
					return System.Convert.ToString(data);
				}
				set
				{
					// Null or empty clears the property. Any other text must parse as a Guid, or
					// the Guid constructor throws FormatException.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
					{
						entity.Id = new System.Guid(value);
					}
				}
			}
				
			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;
					if (!data.HasValue) return string.Empty;
					return System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.UserId = null;
					else
					{
						entity.UserId = new System.Guid(value);
					}
				}
			}
				
			public System.String FieldOrder
			{
				get
				{
					System.Nullable<System.Int32> data = entity.FieldOrder;
					if (!data.HasValue) return string.Empty;
					return System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.FieldOrder = null;
					else
					{
						// Convert.ToInt32 parses "12" to 12 and throws FormatException on text
						// such as "abc".
						entity.FieldOrder = Convert.ToInt32(value);
					}
				}
			}
				
			public System.String SortIndex
			{
				get
				{
					System.Nullable<System.Int32> data = entity.SortIndex;
					if (!data.HasValue) return string.Empty;
					return System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.SortIndex = null;
					else
					{
						entity.SortIndex = Convert.ToInt32(value);
					}
				}
			}
				
			public System.String SortOrder
			{
				get
				{
					System.String data = entity.SortOrder;
					if (data == null) return string.Empty;
					return System.Convert.ToString(data);
				}
				set
				{
					// Empty text becomes null, so str cannot store an empty SortOrder.
					if(value == null || value.Length == 0)
						entity.SortOrder = null;
					else
					{
						entity.SortOrder = Convert.ToString(value);
					}
				}
			}
				
			public System.String FromAdmin
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.FromAdmin;
					if (!data.HasValue) return string.Empty;
					return System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.FromAdmin = null;
					else
					{
						// Convert.ToBoolean accepts "True" or "false" in any case, but throws
						// FormatException on "1".
						entity.FromAdmin = Convert.ToBoolean(value);
					}
				}
			}
				
			public System.String DocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeFieldId;
					if (!data.HasValue) return string.Empty;
					return System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.DocTypeFieldId = null;
					else
					{
						entity.DocTypeFieldId = new System.Guid(value);
					}
				}
			}
			
			private esDocTypeDefaultUserSearchResultField entity;
		}
		#endregion
		
		#region Query Logic
		protected void InitQuery(esDocTypeDefaultUserSearchResultFieldQuery query)
		{
			// Routes the query's loaded data to this entity and makes the query use this entity's
			// connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is filled before the row count is checked, so with two or more rows it
			// already holds data when the exception is thrown.
			bool dataFound = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeDefaultUserSearchResultField can only hold one record of data");
			}

			return dataFound;
		}
		#endregion
	}
}
