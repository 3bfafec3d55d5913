/*
 * Maps rows of DocTypeDefaultUserSearchField (Id, UserId, FieldOrder, FromAdmin, DocTypeFieldId)
 * onto an EntitySpaces entity and a matching dynamic query type. Loading by primary key goes
 * through a derived class's query or through the metadata's spLoadByPrimaryKey procedure, and the
 * load callback rejects more than one row. Setters write into the base row and raise
 * PropertyChanged only when the base setter returns true. The two foreign key setters also drop
 * their cached related object. Column names are written as string literals, so they must stay in
 * step with the metadata that DocTypeDefaultUserSearchFieldMetadata.Meta() returns.
 */
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocTypeDefaultUserSearchField' table
	/// </summary>

	[Serializable]
	public abstract class esDocTypeDefaultUserSearchField : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Cached DocTypeField for DocTypeFieldId, cleared whenever that key changes.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldId;

		/// <summary>
		/// Cached User for UserId, cleared whenever that key changes.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal User _UpToUserByUserId;

		[NonSerialized]
		private esDocTypeDefaultUserSearchField.esStrings esstrings;

		/// <summary>
		/// Returns null here. The dynamic load path calls Where on the result, so a derived class
		/// must override this for that path to work.
		/// </summary>
		protected virtual esDocTypeDefaultUserSearchFieldQuery GetDynamicQuery()
		{
			return null;
		}

		public esDocTypeDefaultUserSearchField()
		{
		}

		public esDocTypeDefaultUserSearchField(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Loads an entity from the database based upon the fields that make up the Primary Key.
		/// </summary>
		/// <returns>Returns true or false depending upon whether the load succeeded.</returns>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// DynamicSQL builds a WHERE on Id, and any other access type calls the stored
			// procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity from the database based upon the fields that make up the Primary Key.
		/// </summary>
		/// <param name="sqlAccessType">An <see cref="esSqlAccessType"/> enum which represent the SQL Access type to be used.</param>
		/// <returns>Returns true or false depending upon whether the load succeeded.</returns>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			// The caller's access type takes precedence over the connection setting.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocTypeDefaultUserSearchFieldQuery query = this.GetDynamicQuery();
			// Filters on the primary key. If more than one row comes back, OnQueryLoaded throws.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id", id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		/// <remarks>
		/// Occurs after a value is set on any IEntity property.
		/// </remarks>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

		#endregion

		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Uses the same routing as the admin entity. Null or string values are parsed by str, and
		/// other values are assigned only on an exact runtime type match. Unknown names fall back
		/// to raw table columns or throw.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Example: "true" for FromAdmin is parsed by Convert.ToBoolean to true, and ""
				// clears it to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;						
						case "UserId": this.str.UserId = (string)value; break;						
						case "FieldOrder": this.str.FieldOrder = (string)value; break;						
						case "FromAdmin": this.str.FromAdmin = (string)value; break;						
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break;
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

						case "FieldOrder":

							if (value == null || value.GetType().ToString() == "System.Int32")
								this.FieldOrder = (System.Nullable<int>)value;
							break;

						case "FromAdmin":

							// A bool is accepted. An int 1 is System.Int32, so it is skipped
							// without error.
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.FromAdmin = (System.Nullable<bool>)value;
							break;

						case "DocTypeFieldId":

							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Nullable<System.Guid>)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Extra table columns are written with no change notification.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		// Attribute Properties

		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				// The literal "Id" must match the column name in the metadata.
				if(base.SetSystemGuid("Id", value))
				{
					OnPropertyChanged("Id");
				}
			}
		}

		public virtual System.Nullable<System.Int32> FieldOrder
		{
			get
			{
				return base.GetSystemInt32("FieldOrder");
			}
			
			set
			{
				if(base.SetSystemInt32("FieldOrder", value))
				{
					OnPropertyChanged("FieldOrder");
				}
			}
		}

		public virtual System.Nullable<System.Boolean> FromAdmin
		{
			get
			{
				return base.GetSystemBoolean("FromAdmin");
			}
			
			set
			{
				if(base.SetSystemBoolean("FromAdmin", value))
				{
					OnPropertyChanged("FromAdmin");
				}
			}
		}

		// Foreign Key Properties
		
		public virtual System.Nullable<System.Guid> UserId
		{
			get
			{
				return base.GetSystemGuid("UserId");
			}
			
			set
			{
				// On a change the cached User is dropped, then UpToUserByUserId and UserId are
				// announced, in that order.
				if(base.SetSystemGuid("UserId", value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					OnPropertyChanged("UserId");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("DocTypeFieldId");
			}
			
			set
			{
				// Handles DocTypeFieldId and its cached DocTypeField the same way.
				if(base.SetSystemGuid("DocTypeFieldId", value))
				{
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					OnPropertyChanged("DocTypeFieldId");
				}
			}
		}
		

		#region String Properties

		/// <summary>
		/// Hidden from designers. It is created on first access and bound to this entity.
		/// </summary>
		[BrowsableAttribute( false )]
		public esDocTypeDefaultUserSearchField.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esDocTypeDefaultUserSearchField.esStrings(this);
				}

				return esstrings;
			}
		}
		#endregion

		#region Query Logic
		/// <summary>
		/// Routes loaded tables to OnQueryLoaded and gives the query this entity's connection.
		/// </summary>
		protected void InitQuery(esDocTypeDefaultUserSearchFieldQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;			
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is populated before the check, so a result with too many rows is loaded
			// and then rejected.
			bool dataFound = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeDefaultUserSearchField can only hold one record of data");
			}

			return dataFound;
		}
		#endregion


		
		
		/// <summary>
		/// Text view of each column: null reads as "", and writes of null or "" store null.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esDocTypeDefaultUserSearchField entity)
			{
				this.entity = entity;
			}

			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;

					return (data != null) ? System.Convert.ToString(data) : System.String.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
					{
						// Throws FormatException for text that is not a GUID.
						entity.Id = new System.Guid(value);					
					}
				}
			}

			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;

					return (data != null) ? System.Convert.ToString(data) : System.String.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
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

					return (data != null) ? System.Convert.ToString(data) : System.String.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.FieldOrder = null;
					else
					{
						// Text outside the Int32 range throws OverflowException.
						entity.FieldOrder = Convert.ToInt32(value);					
					}
				}
			}

			public System.String FromAdmin
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.FromAdmin;

					return (data != null) ? System.Convert.ToString(data) : System.String.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.FromAdmin = null;
					else
					{
						// Convert.ToBoolean accepts "True" or "False" in any case. It throws
						// FormatException for other text such as "1".
						entity.FromAdmin = Convert.ToBoolean(value);					
					}
				}
			}

			public System.String DocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeFieldId;

					return (data != null) ? System.Convert.ToString(data) : System.String.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DocTypeFieldId = null;
					else
					{
						entity.DocTypeFieldId = new System.Guid(value);					
					}
				}
			}
			private esDocTypeDefaultUserSearchField entity;
		}
	}



	/// <summary>
	/// Column accessors for Where expressions. Each getter returns a new esQueryItem bound to this
	/// query, carrying the column's system type.
	/// </summary>
	[Serializable]
	public abstract class esDocTypeDefaultUserSearchFieldQuery : esDynamicQuery
	{
		protected override IMetadata Meta
		{
			get
			{
				// Uses the shared metadata instance, so every query of this type sees one column
				// list.
				return DocTypeDefaultUserSearchFieldMetadata.Meta();
			}
		}
		
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, "Id", esSystemType.Guid);
			}
		} 
		
		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, "UserId", esSystemType.Guid);
			}
		} 
		
		public esQueryItem FieldOrder
		{
			get
			{
				return new esQueryItem(this, "FieldOrder", esSystemType.Int32);
			}
		} 
		
		public esQueryItem FromAdmin
		{
			get
			{
				return new esQueryItem(this, "FromAdmin", esSystemType.Boolean);
			}
		} 
		
		public esQueryItem DocTypeFieldId
		{
			get
			{
				return new esQueryItem(this, "DocTypeFieldId", esSystemType.Guid);
			}
		}

		protected esDocTypeDefaultUserSearchFieldQuery()
		{
		}		
	}
}
