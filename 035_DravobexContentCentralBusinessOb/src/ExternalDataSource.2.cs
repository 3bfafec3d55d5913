/*
 * Holds the generated EntitySpaces bases for the ExternalDataSource table: a typed collection, a
 * single-row entity and a query class. Queries carry results back through OnLoadDelegate to the
 * owner's OnQueryLoaded, which fills the collection or the single entity from the DataTable. The
 * entity exposes eight columns, a Guid key, six strings and a nullable Boolean, through base
 * getter and setter helpers keyed by ExternalDataSourceMetadata.ColumnNames, and raises
 * PropertyChanged on accepted writes. The nested esStrings class converts each column to and from
 * text, for callers such as SetProperty that hold string values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esExternalDataSourceCollection : esEntityCollection
	{
		public esExternalDataSourceCollection()
		{
		}

		override protected string GetCollectionName()
		{
			return "ExternalDataSourceCollection";
		}

		#region Query Logic
		/// <summary>
		/// Wires the query's load callback to this collection and shares the collection's
		/// connection with it.
		/// </summary>
		protected void InitQuery(esExternalDataSourceQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = this.Connection;
		}
		
		/// <summary>
		/// Fills the collection from the table and reports whether any row arrived; zero rows gives
		/// false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// With "as", a query that is not an esExternalDataSourceQuery arrives as null and
			// InitQuery throws on it.
			this.InitQuery(query as esExternalDataSourceQuery);
		}
		#endregion
		
		virtual public ExternalDataSource DetachEntity(ExternalDataSource entity)
		{
			return base.DetachEntity(entity) as ExternalDataSource;
		}
		
		virtual public ExternalDataSource AttachEntity(ExternalDataSource entity)
		{
			return base.AttachEntity(entity) as ExternalDataSource;
		}
		
		virtual public void Combine(ExternalDataSourceCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// The new indexer returns the item as ExternalDataSource, or null if it is of another
		/// type.
		/// </summary>
		new public ExternalDataSource this[int index]
		{
			get
			{
				return base[index] as ExternalDataSource;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(ExternalDataSource);
		}
	}
	



	[Serializable]
	abstract public class esExternalDataSource : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// The base returns null, so LoadByPrimaryKeyDynamic needs an override that supplies a
		/// query, or it throws NullReferenceException.
		/// </summary>
		protected virtual esExternalDataSourceQuery GetDynamicQuery()
		{
			return null;
		}

		public esExternalDataSource()
		{
		}

        public esExternalDataSource(System.Data.DataRow row)
            : base(row)
        {
        }

        #region LoadByPrimaryKey Methods

		/// <summary>
		/// The connection's SqlAccessType decides the path: DynamicSQL builds a query, and every
		/// other value calls the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Lets the caller force the access type regardless of the connection setting.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		#endregion

		#region Private LoadByPrimaryKey Methods
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esExternalDataSourceQuery query = GetDynamicQuery();
            // Adds a WHERE condition on the Id column equal to the given key before loading.
            query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// Passes the key as parameter "Id" to the procedure named by es.spLoadByPrimaryKey.
			esParameters parms = new esParameters();
			parms.Add("Id", id);
			return this.Load(esQueryType.SQL, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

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

		#region Set Properties

		public override void SetProperties(System.Collections.IDictionary values)
		{
			// Applies each entry through SetProperty, in the dictionary's enumeration order; the
			// keys must be strings.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Ensures a row exists before any column is written.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string input goes through str, so for example
				// "UseBracketedConnectionString" with "true" is parsed to a Boolean there.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "Name": this.str.Name = (string)value; break;
						case "Description": this.str.Description = (string)value; break;
						case "DataSourceType": this.str.DataSourceType = (string)value; break;
						case "OdbcDsn": this.str.OdbcDsn = (string)value; break;
						case "OdbcUsername": this.str.OdbcUsername = (string)value; break;
						case "OdbcPassword": this.str.OdbcPassword = (string)value; break;
						case "UseBracketedConnectionString": this.str.UseBracketedConnectionString = (string)value; break;
					}
				}
				else
				{
					// Typed input is accepted only for Id (Guid) and UseBracketedConnectionString
					// (Boolean); a non-string value for any of the six string columns, or a
					// mismatched type, is dropped without error.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;

						case "UseBracketedConnectionString":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.UseBracketedConnectionString = (System.Boolean?)value;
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
				// Unknown names, found neither in the metadata nor in the row's table, throw.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		#endregion

		#region Properties
        #region Id
        /// <summary>
        /// Maps to ExternalDataSource.Id
        /// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get	
			{
				return base.GetSystemGuid(ExternalDataSourceMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The change event fires only when SetSystemGuid returns true; every setter in
				// this class uses the same pattern.
				if(base.SetSystemGuid(ExternalDataSourceMetadata.ColumnNames.Id, value))
				{
					this.OnPropertyChanged("Id");
				}
			}
		}		
        #endregion
        

        #region Name
        /// <summary>
        /// Maps to ExternalDataSource.Name
        /// </summary>
		virtual public System.String Name
		{
			get	
			{
				return base.GetSystemString(ExternalDataSourceMetadata.ColumnNames.Name);
			}
			
			set
			{
				if(base.SetSystemString(ExternalDataSourceMetadata.ColumnNames.Name, value))
				{
					this.OnPropertyChanged("Name");
				}
			}
		}		
        #endregion
        

        #region Description
        /// <summary>
        /// Maps to ExternalDataSource.Description
        /// </summary>
		virtual public System.String Description
		{
			get	
			{
				return base.GetSystemString(ExternalDataSourceMetadata.ColumnNames.Description);
			}
			
			set
			{
				if(base.SetSystemString(ExternalDataSourceMetadata.ColumnNames.Description, value))
				{
					this.OnPropertyChanged("Description");
				}
			}
		}		
        #endregion
        

        #region DataSourceType
        /// <summary>
        /// Maps to ExternalDataSource.DataSourceType
        /// </summary>
		virtual public System.String DataSourceType
		{
			get	
			{
				return base.GetSystemString(ExternalDataSourceMetadata.ColumnNames.DataSourceType);
			}
			
			set
			{
				if(base.SetSystemString(ExternalDataSourceMetadata.ColumnNames.DataSourceType, value))
				{
					this.OnPropertyChanged("DataSourceType");
				}
			}
		}		
        #endregion
        

        #region OdbcDsn
        /// <summary>
        /// Maps to ExternalDataSource.OdbcDsn
        /// </summary>
		virtual public System.String OdbcDsn
		{
			get	
			{
				return base.GetSystemString(ExternalDataSourceMetadata.ColumnNames.OdbcDsn);
			}
			
			set
			{
				if(base.SetSystemString(ExternalDataSourceMetadata.ColumnNames.OdbcDsn, value))
				{
					this.OnPropertyChanged("OdbcDsn");
				}
			}
		}		
        #endregion
        

        #region OdbcUsername
        /// <summary>
        /// Maps to ExternalDataSource.OdbcUsername
        /// </summary>
		virtual public System.String OdbcUsername
		{
			get	
			{
				return base.GetSystemString(ExternalDataSourceMetadata.ColumnNames.OdbcUsername);
			}
			
			set
			{
				if(base.SetSystemString(ExternalDataSourceMetadata.ColumnNames.OdbcUsername, value))
				{
					this.OnPropertyChanged("OdbcUsername");
				}
			}
		}		
        #endregion
        

        #region OdbcPassword
        /// <summary>
        /// Maps to ExternalDataSource.OdbcPassword
        /// </summary>
		virtual public System.String OdbcPassword
		{
			get	
			{
				return base.GetSystemString(ExternalDataSourceMetadata.ColumnNames.OdbcPassword);
			}
			
			set
			{
				if(base.SetSystemString(ExternalDataSourceMetadata.ColumnNames.OdbcPassword, value))
				{
					this.OnPropertyChanged("OdbcPassword");
				}
			}
		}		
        #endregion
        

        #region UseBracketedConnectionString
        /// <summary>
        /// Maps to ExternalDataSource.UseBracketedConnectionString
        /// </summary>
		virtual public System.Nullable<System.Boolean> UseBracketedConnectionString
		{
			get	
			{
				// The Boolean column is nullable, so a row with no value reads as null rather than
				// false.
				return base.GetSystemBoolean(ExternalDataSourceMetadata.ColumnNames.UseBracketedConnectionString);
			}
			
			set
			{
				if(base.SetSystemBoolean(ExternalDataSourceMetadata.ColumnNames.UseBracketedConnectionString, value))
				{
					this.OnPropertyChanged("UseBracketedConnectionString");
				}
			}
		}		
        #endregion
        

		#region String Properties

        /// <summary>
        /// This is useful for setting or getting string and unencoded values
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public esStrings str
        {
            // Created lazily on first use and rebuilt after deserialization, because the backing
            // field is marked NonSerialized.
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
		#endregion

		#region Query Logic
		/// <summary>
		/// Routes results from this entity's query into OnQueryLoaded and runs the query on the
		/// entity's connection.
		/// </summary>
		protected void InitQuery(esExternalDataSourceQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = this.Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// PopulateEntity runs before the count check, so more than one returned row throws
			// after the entity has been filled.
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esExternalDataSource can only hold one record of data");
			}

			return val;
		}
		#endregion			

		[NonSerialized]
		private esStrings esstrings;

		#region esStrings Class
        /// <summary>
        /// This is useful for setting or getting string and unencoded values
        /// </summary>
		[Serializable]
		sealed public class esStrings
		{
			/// <summary>
			/// Stores the owning entity; each property below converts between text and that
			/// entity's typed property.
			/// </summary>
			public esStrings(esExternalDataSource entity)
            {
                this.entity = entity;
            }
			
            public System.String Id
            {
                get
                {
                	System.Nullable<System.Guid> data = entity.Id;
                	// A null Guid reads as an empty string, not as null.
                	return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
			
                set
                {
                	// Null or empty text clears Id; other text is parsed by the Guid constructor,
                	// which throws FormatException on malformed input.
                	if(value == null || value.Length == 0)
                    	entity.Id = null; 
                    else
                    	entity.Id = new System.Nullable<System.Guid>(new System.Guid(value));
                }
            }
		
            public System.String Name
            {
                get
                {
                	System.String data = entity.Name;
                	return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
			
                set
                {
                	// For the string columns an empty string is stored as null, so reading back
                	// through str returns an empty string either way.
                	if(value == null || value.Length == 0)
                    	entity.Name = null;
                    else
                    	entity.Name = System.Convert.ToString(value);
                }
            }
		
            public System.String Description
            {
                get
                {
                	System.String data = entity.Description;
                	return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
			
                set
                {
                	if(value == null || value.Length == 0)
                    	entity.Description = null;
                    else
                    	entity.Description = System.Convert.ToString(value);
                }
            }
		
            public System.String DataSourceType
            {
                get
                {
                	System.String data = entity.DataSourceType;
                	return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
			
                set
                {
                	if(value == null || value.Length == 0)
                    	entity.DataSourceType = null;
                    else
                    	entity.DataSourceType = System.Convert.ToString(value);
                }
            }
		
            public System.String OdbcDsn
            {
                get
                {
                	System.String data = entity.OdbcDsn;
                	return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
			
                set
                {
                	if(value == null || value.Length == 0)
                    	entity.OdbcDsn = null;
                    else
                    	entity.OdbcDsn = System.Convert.ToString(value);
                }
            }
		
            public System.String OdbcUsername
            {
                get
                {
                	System.String data = entity.OdbcUsername;
                	return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
			
                set
                {
                	if(value == null || value.Length == 0)
                    	entity.OdbcUsername = null;
                    else
                    	entity.OdbcUsername = System.Convert.ToString(value);
                }
            }
		
            public System.String OdbcPassword
            {
                get
                {
                	System.String data = entity.OdbcPassword;
                	return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
			
                set
                {
                	if(value == null || value.Length == 0)
                    	entity.OdbcPassword = null;
                    else
                    	entity.OdbcPassword = System.Convert.ToString(value);
                }
            }
		
            public System.String UseBracketedConnectionString
            {
                get
                {
                	System.Nullable<System.Boolean> data = entity.UseBracketedConnectionString;
                	// Convert.ToString turns the Boolean into "True" or "False", and a null value
                	// into an empty string.
                	return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
			
                set
                {
                	// Empty text clears the value; otherwise Convert.ToBoolean accepts "True" or
                	// "False" in any letter case and throws FormatException on anything else, such
                	// as "1".
                	if(value == null || value.Length == 0)
                    	entity.UseBracketedConnectionString = null; 
                    else
                    	entity.UseBracketedConnectionString = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
                }
            }
			

			/// <summary>
			/// Back-reference assigned by the constructor and used by every property.
			/// </summary>
			private esExternalDataSource entity;
		}
		#endregion
	}
	
}
