/*
 * Abstract base for an entity holding one UserDocTypePermissionLimitingFieldValue row, with Guid
 * columns Id (the load key) and UserId and a string FieldValue. LoadByPrimaryKey picks either a
 * dynamic query or the stored procedure named in es.spLoadByPrimaryKey. The dynamic path needs a
 * derived class to supply the query from GetDynamicQuery and wire it with InitQuery so
 * OnQueryLoaded fills this entity. Typed setters raise PropertyChanged when the base setter
 * reports a change, the esStrings view converts to and from text, and SetProperty routes values by
 * property name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Diagnostics;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserDocTypePermissionLimitingFieldValue : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on the result, so the
		/// DynamicSQL path requires a derived class to override this.
		/// </summary>
		protected virtual esUserDocTypePermissionLimitingFieldValueQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esUserDocTypePermissionLimitingFieldValue()
		{

		}
	
		public esUserDocTypePermissionLimitingFieldValue(DataRow row)
			: base(row)
		{}
		
		/// <summary>
		/// Any access type other than DynamicSQL takes the stored procedure path.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esUserDocTypePermissionLimitingFieldValueQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// The parameter name "Id" must match the stored procedure's parameter.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id", id);
			
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		/// <summary>
		/// Applies entries one at a time through SetProperty; a non-string key makes the foreach
		/// cast throw InvalidCastException.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Creates a row first if none exists. A known property given null or a string goes through
		/// str, so "" clears it and a Guid column parses the text. A Guid goes to the typed
		/// property. Any other type, such as an int for UserId or a non-string for FieldValue, is
		/// left unapplied. A name found only among the row's table columns is written raw without a
		/// change event; anything else throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id":						this.str.Id = (string)value; break;							
						case "UserId":						this.str.UserId = (string)value; break;							
						case "FieldValue":						this.str.FieldValue = (string)value; break;							
						default: break;
					}
				}
				else
				{
					switch (name)
					{
						case "Id":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "UserId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Nullable<System.Guid>)value;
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

		/// <summary>
		/// Maps to UserDocTypePermissionLimitingFieldValue.Id
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(UserDocTypePermissionLimitingFieldValueMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged fires only when SetSystemGuid returns true.
				if(base.SetSystemGuid(UserDocTypePermissionLimitingFieldValueMetadata.ColumnNames.Id, value))
				{
					this.OnPropertyChanged("Id");
				}
			}
		}

		/// <summary>
		/// Maps to UserDocTypePermissionLimitingFieldValue.UserId
		/// </summary>
		virtual public System.Nullable<System.Guid> UserId
		{
			get
			{
				return base.GetSystemGuid(UserDocTypePermissionLimitingFieldValueMetadata.ColumnNames.UserId);
			}
			
			set
			{
				// Drops the cached related User so it is not paired with the new key, and
				// announces both properties.
				if(base.SetSystemGuid(UserDocTypePermissionLimitingFieldValueMetadata.ColumnNames.UserId, value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					this.OnPropertyChanged("UserId");
				}
			}
		}

		/// <summary>
		/// Maps to UserDocTypePermissionLimitingFieldValue.FieldValue
		/// </summary>
		virtual public System.String FieldValue
		{
			get
			{
				return base.GetSystemString(UserDocTypePermissionLimitingFieldValueMetadata.ColumnNames.FieldValue);
			}
			
			set
			{
				if(base.SetSystemString(UserDocTypePermissionLimitingFieldValueMetadata.ColumnNames.FieldValue, value))
				{
					this.OnPropertyChanged("FieldValue");
				}
			}
		}


		#region Related Entities
		
		/// <summary>
		/// Related User cached for the current UserId; cleared by the UserId setter.
		/// </summary>
		[CLSCompliant(false)]
		internal protected User _UpToUserByUserId;
		#endregion

		[BrowsableAttribute( false )]
		public esUserDocTypePermissionLimitingFieldValue.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esUserDocTypePermissionLimitingFieldValue.esStrings(this);
				}
				return esstrings;
			}
		}

		/// <summary>
		/// Not serialized; after deserialization str rebuilds it on first access.
		/// </summary>
		[NonSerialized]
		private esUserDocTypePermissionLimitingFieldValue.esStrings esstrings;

		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esUserDocTypePermissionLimitingFieldValue entity)
			{
				this.entity = entity;
			}

			private esUserDocTypePermissionLimitingFieldValue entity;
			
			public System.String Id
			{
				get
				{
					// A null reads as an empty string; otherwise the Guid prints in its default
					// 36-character hyphenated form.
					System.Nullable<System.Guid> data = entity.Id;
					if (data == null)
						return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					// Empty or null text stores null; malformed text makes the Guid constructor
					// throw FormatException.
					if(value == null || value.Length == 0)
						this.entity.Id = null;
					else
						this.entity.Id = new Guid(value);
				}
			}

			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;
					if (data == null)
						return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						this.entity.UserId = null;
					else
						this.entity.UserId = new Guid(value);
				}
			}

			public System.String FieldValue
			{
				get
				{
					System.String data = entity.FieldValue;
					if (data == null)
						return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					// An empty string is stored as null, so this view cannot set FieldValue to "".
					if(value == null || value.Length == 0)
						this.entity.FieldValue = null;
					else
						this.entity.FieldValue = Convert.ToString(value);
				}
			}

		}

		protected void InitQuery(esUserDocTypePermissionLimitingFieldValueQuery query)
		{
			query.OnLoadDelegate =  this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		

		/// <summary>
		/// The entity is filled before the row count is checked, so a result of two or more rows
		/// throws after filling this entity; otherwise it returns what PopulateEntity returned.
		/// </summary>
		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);

            if (this.RowCount > 1)
            {
                throw new Exception("esUserDocTypePermissionLimitingFieldValue can only hold one record of data");
            }

			return dataFound;
		}
	}
}
