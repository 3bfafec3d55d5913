/*
 * Abstract base for a single login-session entity. Typed nullable properties read and write
 * columns named by LoginSessionMetadata, and they raise PropertyChanged only when the base setter
 * returns true. LoadByPrimaryKey uses either a dynamic query, which a subclass supplies by
 * overriding GetDynamicQuery, or the stored procedure named in es.spLoadByPrimaryKey. The nested
 * esStrings class gives text views that convert to and from the typed properties. SetProperty
 * sends null and string values through it and typed values straight to the properties, and
 * InitQuery with OnQueryLoaded connects a query so its result fills this entity, which may hold at
 * most one row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.ComponentModel;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esLoginSession : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, so LoadByPrimaryKeyDynamic throws NullReferenceException at
		/// query.Where unless a subclass overrides this to return a query.
		/// </summary>
		protected virtual esLoginSessionQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esLoginSession()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow through the base constructor instead of loading from the
		/// database.
		/// </summary>
		public esLoginSession(DataRow row)
            : base(row)
		{
		}	
		
		/// <summary>
		/// The access type comes from the entity's connection, and any value other than DynamicSQL
		/// takes the stored procedure path.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Makes the same choice, but from an access type the caller passes instead of the
		/// connection's.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

        /// <summary>
        /// Filters on the primary key and returns whatever query.Load returns.
        /// </summary>
        private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esLoginSessionQuery query = this.GetDynamicQuery();
            query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" is what the procedure named by es.spLoadByPrimaryKey
			// receives.
			parms.Add("Id", id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#region Properties
		
		/// <summary>
		/// The getter returns null when the column is null, and the setter raises PropertyChanged
		/// only when SetSystemGuid returns true; the other properties follow the same pattern.
		/// </summary>
		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return this.GetSystemGuid(LoginSessionMetadata.ColumnNames.Id);
			}
						
			set
			{
				if(base.SetSystemGuid(LoginSessionMetadata.ColumnNames.Id, value))
					OnPropertyChanged("Id");
			}
		}
		/// <summary>
		/// Cached related User, which the UserId setter clears so a changed key does not keep the
		/// old User attached.
		/// </summary>
		[CLSCompliant(false)]
		internal protected User _UpToUserByUserId;
		public virtual System.Nullable<System.Guid> UserId
		{
			get
			{
				return this.GetSystemGuid(LoginSessionMetadata.ColumnNames.UserId);
			}
						
			set
			{
				if(base.SetSystemGuid(LoginSessionMetadata.ColumnNames.UserId, value))
				{
					// The cache is cleared before the notifications fire, so handlers for
					// UpToUserByUserId already see it empty.
					_UpToUserByUserId = null;
					OnPropertyChanged("UpToUserByUserId");
					OnPropertyChanged("UserId");
				}
			}
		}
		
		public virtual string IPAddress
		{
			get
			{
				return this.GetSystemString(LoginSessionMetadata.ColumnNames.IPAddress);
			}
						
			set
			{
				if(base.SetSystemString(LoginSessionMetadata.ColumnNames.IPAddress, value))
					OnPropertyChanged("IPAddress");
			}
		}
		
		public virtual string AspNetSessionId
		{
			get
			{
				return this.GetSystemString(LoginSessionMetadata.ColumnNames.AspNetSessionId);
			}
						
			set
			{
				if(base.SetSystemString(LoginSessionMetadata.ColumnNames.AspNetSessionId, value))
					OnPropertyChanged("AspNetSessionId");
			}
		}
		
		public virtual System.Nullable<System.DateTime> LoginUtc
		{
			get
			{
				return this.GetSystemDateTime(LoginSessionMetadata.ColumnNames.LoginUtc);
			}
						
			set
			{
				if(base.SetSystemDateTime(LoginSessionMetadata.ColumnNames.LoginUtc, value))
					OnPropertyChanged("LoginUtc");
			}
		}
		
		public virtual System.Nullable<System.DateTime> LastAccessedUtc
		{
			get
			{
				return this.GetSystemDateTime(LoginSessionMetadata.ColumnNames.LastAccessedUtc);
			}
						
			set
			{
				if(base.SetSystemDateTime(LoginSessionMetadata.ColumnNames.LastAccessedUtc, value))
					OnPropertyChanged("LastAccessedUtc");
			}
		}
		
		public virtual System.Nullable<bool> IsProcessingPage
		{
			get
			{
				return this.GetSystemBoolean(LoginSessionMetadata.ColumnNames.IsProcessingPage);
			}
						
			set
			{
				if(base.SetSystemBoolean(LoginSessionMetadata.ColumnNames.IsProcessingPage, value))
					OnPropertyChanged("IsProcessingPage");
			}
		}
		
		public virtual System.Nullable<bool> IsLoggedOutForOverLimit
		{
			get
			{
				return this.GetSystemBoolean(LoginSessionMetadata.ColumnNames.IsLoggedOutForOverLimit);
			}
						
			set
			{
				if(base.SetSystemBoolean(LoginSessionMetadata.ColumnNames.IsLoggedOutForOverLimit, value))
					OnPropertyChanged("IsLoggedOutForOverLimit");
			}
		}
		
		/// <summary>
		/// Created on first access. Because esstrings is NonSerialized, it is null after
		/// deserialization and gets rebuilt here.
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
		
        #region String Property Names
        /// <summary>
        /// Getters turn null into String.Empty and otherwise use Convert.ToString. Setters turn
        /// null or "" into null and otherwise parse, so bad text throws FormatException from new
        /// Guid, Convert.ToDateTime or Convert.ToBoolean. For example, IsProcessingPage = "True"
        /// stores true, "" stores null, and "1" throws.
        /// </summary>
        [Serializable]
		sealed public class esStrings
		{
			public esStrings(esLoginSession entity)
			{
				this.entity = entity;
			}
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				set
				{
					if (value == null || value.Length == 0) 
						entity.Id = null;
                    else
					{
						entity.Id = new Guid(value);
					}
				}
			}
				
			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				set
				{
					if (value == null || value.Length == 0) 
						entity.UserId = null;
                    else
					{
						entity.UserId = new Guid(value);
					}
				}
			}
				
			public System.String IPAddress
			{
				get
				{
					System.String data = entity.IPAddress;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				set
				{
					if (value == null || value.Length == 0) 
						entity.IPAddress = null;
                    else
					{
						entity.IPAddress = Convert.ToString(value);
					}
				}
			}
				
			public System.String AspNetSessionId
			{
				get
				{
					System.String data = entity.AspNetSessionId;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				set
				{
					if (value == null || value.Length == 0) 
						entity.AspNetSessionId = null;
                    else
					{
						entity.AspNetSessionId = Convert.ToString(value);
					}
				}
			}
				
			public System.String LoginUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.LoginUtc;
					if (data == null) return String.Empty;
					// Both directions use the current culture, so date text written under one
					// culture may fail to parse, or parse differently, under another.
					return Convert.ToString(data);
				}
				set
				{
					if (value == null || value.Length == 0) 
						entity.LoginUtc = null;
                    else
					{
						entity.LoginUtc = Convert.ToDateTime(value);
					}
				}
			}
				
			public System.String LastAccessedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.LastAccessedUtc;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				set
				{
					if (value == null || value.Length == 0) 
						entity.LastAccessedUtc = null;
                    else
					{
						entity.LastAccessedUtc = Convert.ToDateTime(value);
					}
				}
			}
				
			public System.String IsProcessingPage
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.IsProcessingPage;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				set
				{
					if (value == null || value.Length == 0) 
						entity.IsProcessingPage = null;
                    else
					{
						entity.IsProcessingPage = Convert.ToBoolean(value);
					}
				}
			}
				
			public System.String IsLoggedOutForOverLimit
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.IsLoggedOutForOverLimit;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				set
				{
					if (value == null || value.Length == 0) 
						entity.IsLoggedOutForOverLimit = null;
                    else
					{
						entity.IsLoggedOutForOverLimit = Convert.ToBoolean(value);
					}
				}
			}
			private esLoginSession entity;
		}
		#endregion
		
		#region Query Logic
		
		/// <summary>
		/// Points the query's load callback at OnQueryLoaded and gives it this entity's connection,
		/// so the query's Load fills this object.
		/// </summary>
		protected void InitQuery(esLoginSessionQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		/// <summary>
		/// PopulateEntity runs before the row check, so when two or more rows arrive the entity is
		/// already filled at the moment the exception is thrown.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool retVal = this.PopulateEntity(table);

			if(this.RowCount > 1)
			{
				throw new Exception("esLoginSession can only hold one record of data");
			}

			return retVal;
		}
		#endregion
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises the event only when a handler is attached.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Applies each entry through SetProperty in key order. The foreach casts every key to
		/// string, so a non-string key throws InvalidCastException.
		/// </summary>
		override public void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Property names unknown to the metadata fall back to a raw DataRow column of the same
		/// name, and names found in neither place throw.
		/// </summary>
		override public void SetProperty(string name, object value)
		{
			// The row doesn't exist, we need to do an add new
			if (this.Row == null)
				this.AddNew();

			// Find the column info based on the PropertyName
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			
			// Null and string values go through str, so SetProperty("LoginUtc", "") clears the
			// value and a GUID string for "Id" is parsed. Any other value is assigned only when
			// its runtime type name matches the property exactly, so an Int32 passed for LoginUtc
			// is dropped without error.
			if (col != null)
			{
				// This is done so DataBinding with a GUID Primary Key Works
                if (value == null ||
			    	System.String.Compare(value.GetType().ToString(), "System.String", true) == 0)
			    {
					switch (name)
					{						
						case "Id": this.str.Id = (string)value; break;							
						case "UserId": this.str.UserId = (string)value; break;							
						case "IPAddress": this.str.IPAddress = (string)value; break;							
						case "AspNetSessionId": this.str.AspNetSessionId = (string)value; break;							
						case "LoginUtc": this.str.LoginUtc = (string)value; break;							
						case "LastAccessedUtc": this.str.LastAccessedUtc = (string)value; break;							
						case "IsProcessingPage": this.str.IsProcessingPage = (string)value; break;							
						case "IsLoggedOutForOverLimit": this.str.IsLoggedOutForOverLimit = (string)value; break;							
					}
				}
				else
				{
					// Non-string values for IPAddress and AspNetSessionId land in empty cases and
					// are dropped.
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
						
						case "IPAddress":							
							break;
						
						case "AspNetSessionId":							
							break;
						
						case "LoginUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.LoginUtc = (System.Nullable<System.DateTime>)value;
							break;
						
						case "LastAccessedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.LastAccessedUtc = (System.Nullable<System.DateTime>)value;
							break;
						
						case "IsProcessingPage":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IsProcessingPage = (System.Nullable<System.Boolean>)value;
							break;
						
						case "IsLoggedOutForOverLimit":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IsLoggedOutForOverLimit = (System.Nullable<System.Boolean>)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Set the property in the row, this will fail 
				// with a datatype mismatch if wrong data is sent
				this.Row[name] = value;
			}
			else
			{
				// Shouldn't happen
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}

		}					
		
		/// <summary>
		/// Excluded from serialization and recreated on demand by str.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
	}
}
