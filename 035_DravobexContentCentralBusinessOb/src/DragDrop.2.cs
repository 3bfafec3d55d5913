/*
 * Holds the generated EntitySpaces bases for the DragDrop table: a typed collection, a single-row
 * entity, a query class and the table's metadata. Loads flow through a query whose OnLoadDelegate
 * points at the owner's OnQueryLoaded, which fills the collection or the single entity from the
 * returned DataTable. The entity reads and writes its three columns through base helpers keyed by
 * DragDropMetadata.ColumnNames and raises PropertyChanged on writes that the base setter accepts.
 * The esStrings class offers text get and set. DragDropMetadata is built once as a static
 * singleton, and the query's Meta property returns it.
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
	abstract public class esDragDropCollection : esEntityCollection
	{
		public esDragDropCollection()
		{
		}

		override protected string GetCollectionName()
		{
			return "DragDropCollection";
		}

		#region Query Logic
		/// <summary>
		/// Points the query's load callback at this collection and gives it the same connection, so
		/// the rows that the query loads land here.
		/// </summary>
		protected void InitQuery(esDragDropQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = this.Connection;
		}
		
		/// <summary>
		/// Returns true when at least one row was loaded, for example false for an empty result
		/// table.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The cast uses "as", so a query of any other type reaches InitQuery as null and fails
			// there with a NullReferenceException.
			this.InitQuery(query as esDragDropQuery);
		}
		#endregion
		
		virtual public DragDrop DetachEntity(DragDrop entity)
		{
			return base.DetachEntity(entity) as DragDrop;
		}
		
		virtual public DragDrop AttachEntity(DragDrop entity)
		{
			return base.AttachEntity(entity) as DragDrop;
		}
		
		virtual public void Combine(DragDropCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer so callers get DragDrop without casting; an item of another type
		/// comes back as null.
		/// </summary>
		new public DragDrop this[int index]
		{
			get
			{
				return base[index] as DragDrop;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DragDrop);
		}
	}
	



	[Serializable]
	abstract public class esDragDrop : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on the result, so the
		/// dynamic-SQL path needs a subclass that overrides this method.
		/// </summary>
		protected virtual esDragDropQuery GetDynamicQuery()
		{
			return null;
		}

		public esDragDrop()
		{
		}

        public esDragDrop(System.Data.DataRow row)
            : base(row)
        {
        }

        #region LoadByPrimaryKey Methods

		/// <summary>
		/// Chooses dynamic SQL or the stored procedure from the connection's SqlAccessType; any
		/// value other than DynamicSQL takes the procedure path.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same choice as the overload above, but the caller picks the access type instead of the
		/// connection.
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
			esDragDropQuery query = GetDynamicQuery();
            // query.Id builds an esQueryItem, and == against the Guid produces the WHERE condition
            // for the key column.
            query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" must match the parameter that the procedure in
			// es.spLoadByPrimaryKey expects.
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
			// Each key is cast to string by the foreach, so a non-string key throws
			// InvalidCastException before its value is set.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Creates a row first so that the writes below have a row to go into.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the str helpers, which parse text, for example
				// "Id" with "" sets Id to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "UploadQueryString": this.str.UploadQueryString = (string)value; break;
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;
					}
				}
				else
				{
					// Non-string values are applied only when their runtime type matches the
					// column; for example an int for "Id", or any non-string value for
					// UploadQueryString, is ignored without error.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;

						case "CreatedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.DateTime?)value;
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

		#endregion

		#region Properties
        #region Id
        /// <summary>
        /// Maps to DragDrop.Id
        /// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get	
			{
				return base.GetSystemGuid(DragDropMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged is raised only when SetSystemGuid returns true; the other
				// setters below follow the same rule.
				if(base.SetSystemGuid(DragDropMetadata.ColumnNames.Id, value))
				{
					this.OnPropertyChanged("Id");
				}
			}
		}		
        #endregion
        

        #region UploadQueryString
        /// <summary>
        /// Maps to DragDrop.UploadQueryString
        /// </summary>
		virtual public System.String UploadQueryString
		{
			get	
			{
				return base.GetSystemString(DragDropMetadata.ColumnNames.UploadQueryString);
			}
			
			set
			{
				if(base.SetSystemString(DragDropMetadata.ColumnNames.UploadQueryString, value))
				{
					this.OnPropertyChanged("UploadQueryString");
				}
			}
		}		
        #endregion
        

        #region CreatedUtc
        /// <summary>
        /// Maps to DragDrop.CreatedUtc
        /// </summary>
		virtual public System.Nullable<System.DateTime> CreatedUtc
		{
			get	
			{
				return base.GetSystemDateTime(DragDropMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(DragDropMetadata.ColumnNames.CreatedUtc, value))
				{
					this.OnPropertyChanged("CreatedUtc");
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
            // Created on first access; esstrings is not serialized, so after deserialization it is
            // null and is rebuilt here on the next read.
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
		/// Sends this entity's query results to OnQueryLoaded and runs the query on the entity's
		/// own connection.
		/// </summary>
		protected void InitQuery(esDragDropQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = this.Connection;
		}
		
		/// <summary>
		/// DebuggerNonUserCode makes the debugger step over this method.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is filled before the row count is checked, so a result with two rows
			// throws after PopulateEntity has already run.
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esDragDrop can only hold one record of data");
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
			/// Keeps a reference to the owning entity; every property below reads and writes that
			/// entity's typed properties.
			/// </summary>
			public esStrings(esDragDrop entity)
            {
                this.entity = entity;
            }
			
            public System.String Id
            {
                get
                {
                	System.Nullable<System.Guid> data = entity.Id;
                	// A null key reads as an empty string; otherwise the Guid is formatted by
                	// Convert.ToString.
                	return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
			
                set
                {
                	// An empty or null string clears the key; any other text must parse as a Guid,
                	// or the Guid constructor throws FormatException.
                	if(value == null || value.Length == 0)
                    	entity.Id = null; 
                    else
                    	entity.Id = new System.Nullable<System.Guid>(new System.Guid(value));
                }
            }
		
            public System.String UploadQueryString
            {
                get
                {
                	System.String data = entity.UploadQueryString;
                	return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
			
                set
                {
                	if(value == null || value.Length == 0)
                    	entity.UploadQueryString = null;
                    else
                    	entity.UploadQueryString = System.Convert.ToString(value);
                }
            }
		
            public System.String CreatedUtc
            {
                get
                {
                	System.Nullable<System.DateTime> data = entity.CreatedUtc;
                	// Convert.ToString formats the date with the current culture, so the text
                	// differs between cultures.
                	return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
			
                set
                {
                	// Empty text clears the value; other text goes through Convert.ToDateTime,
                	// which parses with the current culture and throws FormatException on text it
                	// cannot read.
                	if(value == null || value.Length == 0)
                    	entity.CreatedUtc = null; 
                    else
                    	entity.CreatedUtc = new System.Nullable<System.DateTime>(System.Convert.ToDateTime(value));
                }
            }
			

			/// <summary>
			/// Back-reference set once by the constructor.
			/// </summary>
			private esDragDrop entity;
		}
		#endregion
	}
	


	[Serializable]
	abstract public class esDragDropQuery : esDynamicQuery
	{
		/// <summary>
		/// Every query shares the DragDropMetadata singleton, so column and provider information is
		/// built only once.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return DragDropMetadata.Meta();
			}
		}	

        #region Id
        public esQueryItem Id
        {
            get
            {
                // A new esQueryItem is returned on each read; it names the column and its type for
                // building conditions.
                return new esQueryItem(this, DragDropMetadata.ColumnNames.Id, esSystemType.Guid);
            }
        }
        #endregion
        

        #region UploadQueryString
        public esQueryItem UploadQueryString
        {
            get
            {
                return new esQueryItem(this, DragDropMetadata.ColumnNames.UploadQueryString, esSystemType.String);
            }
        }
        #endregion
        

        #region CreatedUtc
        public esQueryItem CreatedUtc
        {
            get
            {
                return new esQueryItem(this, DragDropMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);
            }
        }
        #endregion
        
	}
	

	[Serializable]
	public class DragDropMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor 
		
		/// <summary>
		/// Columns are added with ordinals 0, 1 and 2; the defaults are SQL expressions: newid()
		/// for Id, an empty string for UploadQueryString, getutcdate() for CreatedUtc.
		/// </summary>
		protected DragDropMetadata()
		{
            _columns = new esColumnMetadataCollection();
            esColumnMetadata c;
            c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = DragDropMetadata.ColumnNames.Id;
			c.IsInPrimaryKey = true;    
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			
			c = new esColumnMetadata("UploadQueryString", 1, typeof(System.String), esSystemType.String);
            c.PropertyName = DragDropMetadata.ColumnNames.UploadQueryString;
			// UploadQueryString is limited to 4000 characters.
			c.CharacterMaxLength = 4000;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
			c = new esColumnMetadata("CreatedUtc", 2, typeof(System.DateTime), esSystemType.DateTime);
            c.PropertyName = DragDropMetadata.ColumnNames.CreatedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);
			

        }
        #endregion
        
        #region Static Meta Properties
            public static DragDropMetadata Meta()
            {
                return meta;
            }
            
                
        #endregion
    
        #region Member Variables
        static DragDropMetadata meta;
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
        #endregion  
		#region ProviderMetadataMaps
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string UploadQueryString = "UploadQueryString";
			public const string CreatedUtc = "CreatedUtc";
		}
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string UploadQueryString = "UploadQueryString";
			public const string CreatedUtc = "CreatedUtc";
		}
		/// <summary>
		/// Static initialization runs RegisterDelegateesDefault once, building the singleton and
		/// caching its esDefault provider map.
		/// </summary>
		static int _esDefault = RegisterDelegateesDefault();

		static int RegisterDelegateesDefault()
		{
            lock (typeof(DragDropMetadata))
            {
				if(mapDelegates==null)
				{
					mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}

				if (meta == null)
				{
                    meta = new DragDropMetadata();
				}
			
                esMetadata.MapToMeta mapDelegate = new esMetadata.MapToMeta(meta.esDefault);
				// Add throws if "esDefault" is already a key, so this registration can run only
				// once.
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");

            }
			return 0;
		}
		
		esProviderSpecificMetadata esDefault(string mapName) 
		{
            // Built only on the first call; later calls return the cached map under "esDefault".
            // The local meta here hides the static singleton.
            if (!_providerMetadataMaps.ContainsKey(mapName))
			{
			    esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				// Each type map pairs the SQL column type with its .NET type name for that
				// property.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UploadQueryString", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.Source = "DragDrop";
				meta.Destination = "DragDrop";
				
				meta.spInsert = "proc_DragDropInsert";				
				meta.spUpdate = "proc_DragDropUpdate";		
				meta.spDelete = "proc_DragDropDelete";
				meta.spLoadAll = "proc_DragDropLoadAll";
				meta.spLoadByPrimaryKey = "proc_DragDropLoadByPrimaryKey";
                this._providerMetadataMaps["esDefault"] = meta;
            }
			return this._providerMetadataMaps["esDefault"];
		}
		#endregion					

		#region Properties	
		public Guid DataID
		{
			get { return base._dataID; }
		}

		public bool MultiProviderMode
		{
			get { return false; }
		}

		public esColumnMetadataCollection Columns
		{
			get { return base._columns; }
		}
		
		#endregion		
		
		#region Provider Meta Data	
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// An unregistered mapName makes the Dictionary indexer throw KeyNotFoundException; the
			// null check applies only to a null stored under a known key.
			MapToMeta mapDelegate = mapDelegates[mapName];
			if (mapDelegate != null) 
			    return mapDelegate(mapName);
            else
                return null;
		}
		#endregion
				
	}
}
