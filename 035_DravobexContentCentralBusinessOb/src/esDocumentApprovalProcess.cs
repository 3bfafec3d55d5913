/*
 * Defines the EntitySpaces base entity, dynamic query and column metadata for a
 * DocumentApprovalProcess row of six columns: an Id key, four Guid references and a ModifiedUtc
 * time. The entity loads by primary key either through a dynamic query or through the stored
 * procedure named in the metadata. OnQueryLoaded rejects any result of more than one row. Values
 * set by name go through SetProperty, either into typed properties or into the esStrings wrapper,
 * which converts text. Each typed setter raises PropertyChanged only when the stored value reports
 * a change. DocumentApprovalProcessMetadata is a single instance built during static
 * initialization, which also registers the esDefault provider map with the table, type and
 * stored-procedure names.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Data.SqlClient;

    using EntitySpaces.Interfaces;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;

    [Serializable]
    abstract public class esDocumentApprovalProcess : esEntity, INotifyPropertyChanged
    {
        /// <summary>
        /// Returns null here. LoadByPrimaryKeyDynamic calls Where on the result, so the dynamic
        /// load path needs a derived class that overrides this to return a query.
        /// </summary>
        protected virtual esDocumentApprovalProcessQuery GetDynamicQuery()
        {
            return null;
        }
        
        public esDocumentApprovalProcess()
        {
        }

        /// <summary>
        /// Wraps an existing DataRow, passed to the esEntity base, instead of starting empty.
        /// </summary>
        public esDocumentApprovalProcess(DataRow row)
            : base(row)
        {
        }

        #region LoadByPrimaryKey

        /// <summary>
        /// Chooses the load path from the connection's configured SqlAccessType; any value other
        /// than DynamicSQL goes to the stored procedure. Returns the loaded-data flag from
        /// whichever path runs.
        /// </summary>
        public virtual bool LoadByPrimaryKey(System.Guid id)
        {
            if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL) return LoadByPrimaryKeyDynamic(id);
            else return LoadByPrimaryKeyStoredProcedure(id);
        }

        /// <summary>
        /// Same dispatch as the overload above, but the caller picks the access type instead of the
        /// connection.
        /// </summary>
        public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
        {
            if (sqlAccessType == esSqlAccessType.DynamicSQL)
                return LoadByPrimaryKeyDynamic(id);
            else
                return LoadByPrimaryKeyStoredProcedure(id);
        }

        /// <summary>
        /// Filters on the Id column and loads. When the query was set up through InitQuery, its
        /// table comes back through OnQueryLoaded, which fills this entity and gives the result
        /// returned here.
        /// </summary>
        private bool LoadByPrimaryKeyDynamic(System.Guid id)
        {
            esDocumentApprovalProcessQuery query = this.GetDynamicQuery();
            query.Where(query.Id == id);
            return query.Load();
        }
        
        /// <summary>
        /// Passes the key as the parameter "Id" to the stored procedure named by
        /// es.spLoadByPrimaryKey.
        /// </summary>
        private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
        {
            esParameters parms = new esParameters();
            parms.Add("Id", id);
            return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
        }
        #endregion


        /// <summary>
        /// Raised by the typed setters for their own property. The Guid reference setters also
        /// raise it for the matching cached related-object property.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #region SetProperties

        /// <summary>
        /// Applies each pair through SetProperty in the dictionary's enumeration order; a key that
        /// is not a string makes the foreach cast throw InvalidCastException.
        /// </summary>
        public override void SetProperties(IDictionary values)
        {
            foreach (string propertyName in values.Keys)
            {
            	this.SetProperty(propertyName, values[propertyName]);
            }                
        }

        /// <summary>
        /// Sets one value by property name. Null and string values go through the esStrings
        /// converters. Other values reach the typed property only when their runtime type matches
        /// exactly; otherwise they are skipped with no error. A name with no metadata column falls
        /// back to a raw DataRow column of that name, and the call throws if there is none.
        /// </summary>
        public override void SetProperty(string name, object value)
        {
            // Creates a row first so the setters below and the raw column fallback have a row to
            // write into.
            if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
	            // Null takes this branch, where the esStrings setters turn null or empty text into
	            // a null value. For example, SetProperty("ModifiedUtc", "") leaves ModifiedUtc
	            // null.
	            if (value == null || value.GetType().ToString() == "System.String")
	            {
	                // Use the strongly typed property
	                switch (name)
	                {
						case "Id": this.str.Id = (string)value; break;
						case "DocumentId": this.str.DocumentId = (string)value; break;
						case "ApprovalProcessGroupId": this.str.ApprovalProcessGroupId = (string)value; break;
						case "ApprovalProcessGroupMemberId": this.str.ApprovalProcessGroupMemberId = (string)value; break;
						case "ModifiedUtc": this.str.ModifiedUtc = (string)value; break;
						case "ApprovalProcessGroupMemberUserId": this.str.ApprovalProcessGroupMemberUserId = (string)value; break;
					}
	            }
	            else
	            {
		            // Use the strongly typed property
	                switch (name)
	                {
						// The checks compare full type names. A boxed Guid passes; any other type,
						// such as an int, falls through with no change and no error.
						case "Id": if (value == null || value.GetType().ToString() == "System.Guid") this.Id = (System.Guid?)value; break;
						case "DocumentId": if (value == null || value.GetType().ToString() == "System.Guid") this.DocumentId = (System.Guid?)value; break;
						case "ApprovalProcessGroupId": if (value == null || value.GetType().ToString() == "System.Guid") this.ApprovalProcessGroupId = (System.Guid?)value; break;
						case "ApprovalProcessGroupMemberId": if (value == null || value.GetType().ToString() == "System.Guid") this.ApprovalProcessGroupMemberId = (System.Guid?)value; break;
						case "ModifiedUtc": if (value == null || value.GetType().ToString() == "System.DateTime") this.ModifiedUtc = (System.DateTime?)value; break;
						case "ApprovalProcessGroupMemberUserId": if (value == null || value.GetType().ToString() == "System.Guid") this.ApprovalProcessGroupMemberUserId = (System.Guid?)value; break;
					}
	            }
			}
			else
			{
                // Covers columns that are in the table but not in the metadata; the value is
                // written without type conversion or change notice.
                if (this.Row.Table.Columns.Contains(name))
                    this.Row[name] = value;
                else
                    throw new Exception("SetProperty Error: '" + name + "' not found");
			}
        }
        #endregion
        
		public virtual System.Guid? Id
		{ 
			get
			{
				return this.GetSystemGuid("Id");
			}
			set
			{
				// PropertyChanged fires only when SetSystemGuid returns true.
				if (this.SetSystemGuid("Id", value))
                {
                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
                }
			}
		}
		public virtual System.Guid? DocumentId
		{ 
			get
			{
				return this.GetSystemGuid("DocumentId");
			}
			set
			{
				// On a reported change, the cached related Document is dropped and a notice for
				// that relation goes out before the one for DocumentId itself.
				if (this.SetSystemGuid("DocumentId", value))
                {
                    this._UpToDocumentByDocumentId = null;
                    this.OnPropertyChanged("UpToDocumentByDocumentId");
                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DocumentId"));
                }
			}
		}
		public virtual System.Guid? ApprovalProcessGroupId
		{ 
			get
			{
				return this.GetSystemGuid("ApprovalProcessGroupId");
			}
			set
			{
				// Same pattern: clear the cached ApprovalProcessGroup, notify for it, then notify
				// for the Guid.
				if (this.SetSystemGuid("ApprovalProcessGroupId", value))
                {
                    this._UpToApprovalProcessGroupByApprovalProcessGroupId = null;
                    this.OnPropertyChanged("UpToApprovalProcessGroupByApprovalProcessGroupId");
                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ApprovalProcessGroupId"));
                }
			}
		}
		public virtual System.Guid? ApprovalProcessGroupMemberId
		{ 
			get
			{
				return this.GetSystemGuid("ApprovalProcessGroupMemberId");
			}
			set
			{
				// Same pattern for the cached ApprovalProcessGroupMember.
				if (this.SetSystemGuid("ApprovalProcessGroupMemberId", value))
                {
                    this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId = null;
                    this.OnPropertyChanged("UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId");
                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ApprovalProcessGroupMemberId"));
                }
			}
		}
		public virtual System.DateTime? ModifiedUtc
		{ 
			get
			{
				return this.GetSystemDateTime("ModifiedUtc");
			}
			set
			{
				// No cached related object depends on this column, so only its own notice is
				// raised.
				if (this.SetSystemDateTime("ModifiedUtc", value))
                {
                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ModifiedUtc"));
                }
			}
		}
		public virtual System.Guid? ApprovalProcessGroupMemberUserId
		{ 
			get
			{
				return this.GetSystemGuid("ApprovalProcessGroupMemberUserId");
			}
			set
			{
				// Same pattern for the cached User.
				if (this.SetSystemGuid("ApprovalProcessGroupMemberUserId", value))
                {
                    this._UpToUserByApprovalProcessGroupMemberUserId = null;
                    this.OnPropertyChanged("UpToUserByApprovalProcessGroupMemberUserId");
                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ApprovalProcessGroupMemberUserId"));
                }
			}
		}

        /// <summary>
        /// Caches for the related objects, each cleared by the matching Guid setter; they are
        /// visible to derived classes and to the rest of the assembly.
        /// </summary>
        [CLSCompliant(false)]
		protected internal ApprovalProcessGroup _UpToApprovalProcessGroupByApprovalProcessGroupId;
        [CLSCompliant(false)]
		protected internal ApprovalProcessGroupMember _UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId;
        [CLSCompliant(false)]
		protected internal Document _UpToDocumentByDocumentId;
        [CLSCompliant(false)]
		protected internal User _UpToUserByApprovalProcessGroupMemberUserId;
		
	
		
		#region String Properties
        
        /// <summary>
        /// Creates one esStrings wrapper per entity on first use; hidden from property browsers.
        /// </summary>
        [BrowsableAttribute(false)]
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
        /// Text views of the typed properties. Getters render null as an empty string; setters
        /// treat null or empty text as null and parse anything else, so malformed text throws from
        /// the Guid constructor or from Convert.ToDateTime.
        /// </summary>
        [Serializable]
        sealed public class esStrings
        {
			public esStrings(esDocumentApprovalProcess entity)
			{
				this.entity = entity;
			}
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A present Guid is rendered in its default hyphenated 32-digit form.
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Assigns through the entity property, so the change notifications still fire.
					entity.Id = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
			public System.String DocumentId
			{
				get
				{
					System.Guid? data = entity.DocumentId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.DocumentId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
			public System.String ApprovalProcessGroupId
			{
				get
				{
					System.Guid? data = entity.ApprovalProcessGroupId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.ApprovalProcessGroupId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
			public System.String ApprovalProcessGroupMemberId
			{
				get
				{
					System.Guid? data = entity.ApprovalProcessGroupMemberId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.ApprovalProcessGroupMemberId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
			public System.String ModifiedUtc
			{
				get
				{
					System.DateTime? data = entity.ModifiedUtc;
					// Formats with the current culture, and the setter parses with
					// Convert.ToDateTime, which is also culture-dependent; a round trip holds only
					// under the same culture.
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.ModifiedUtc = value == null || value.Length == 0 ? (System.DateTime?)null : System.Convert.ToDateTime(value);
				}
			}
			
			public System.String ApprovalProcessGroupMemberUserId
			{
				get
				{
					System.Guid? data = entity.ApprovalProcessGroupMemberUserId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.ApprovalProcessGroupMemberUserId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
			private esDocumentApprovalProcess entity;
		}
		#endregion
		
		#region Query Logic
		/// <summary>
		/// Hooks a query to this entity: its loaded table is routed to OnQueryLoaded, and it uses
		/// the entity's connection.
		/// </summary>
		protected void InitQuery(esDocumentApprovalProcessQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);
			if (this.RowCount > 1)
			{
				throw new Exception("esDocumentApprovalProcess can only hold one record of data");		
			}
			return dataFound;
		}
		#endregion
		
		/// <summary>
		/// Not serialized; the str getter rebuilds it on first use after deserialization, since it
		/// checks for null.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
	}

    /// <summary>
    /// Each column accessor returns a new esQueryItem bound to this query, used to build conditions
    /// such as query.Id == id.
    /// </summary>
    [Serializable]
    abstract public class esDocumentApprovalProcessQuery : esDynamicQuery
    {
        /// <summary>
        /// Every query shares the single metadata instance returned by Meta().
        /// </summary>
        override protected IMetadata Meta
        {
            get
            {
                return DocumentApprovalProcessMetadata.Meta();
            }
        }
        
        public esQueryItem Id
        {
            get
            {
                return new esQueryItem(this, DocumentApprovalProcessMetadata.ColumnNames.Id, esSystemType.Guid);
            }
        }
        
        public esQueryItem DocumentId
        {
            get
            {
                return new esQueryItem(this, DocumentApprovalProcessMetadata.ColumnNames.DocumentId, esSystemType.Guid);
            }
        }
        
        public esQueryItem ApprovalProcessGroupId
        {
            get
            {
                return new esQueryItem(this, DocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupId, esSystemType.Guid);
            }
        }
        
        public esQueryItem ApprovalProcessGroupMemberId
        {
            get
            {
                return new esQueryItem(this, DocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupMemberId, esSystemType.Guid);
            }
        }
        
        public esQueryItem ModifiedUtc
        {
            get
            {
                return new esQueryItem(this, DocumentApprovalProcessMetadata.ColumnNames.ModifiedUtc, esSystemType.DateTime);
            }
        }
        
        public esQueryItem ApprovalProcessGroupMemberUserId
        {
            get
            {
                return new esQueryItem(this, DocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupMemberUserId, esSystemType.Guid);
            }
        }
    }

    /// <summary>
    /// Describes the six columns and, through the esDefault map, the SQL types, the table name and
    /// the stored procedures.
    /// </summary>
    [Serializable]
    public class DocumentApprovalProcessMetadata : esMetadata, IMetadata
    {
        /// <summary>
        /// Protected; the instance used here is created once by RegisterDelegateesDefault and
        /// handed out by Meta().
        /// </summary>
        protected DocumentApprovalProcessMetadata()
            {
                _columns = new esColumnMetadataCollection();
                
                esColumnMetadata m;
                
                // Ordinals 0 to 5 follow the column order. Id is the primary key and is marked as
                // having a database default of newid().
                m = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
				m.PropertyName = "Id";
				m.IsInPrimaryKey = true;
				m.NumericPrecision = 0;
				m.HasDefault = true;
				m.Default = @"(newid())";
				_columns.Add(m);

                m = new esColumnMetadata(ColumnNames.DocumentId, 1, typeof(System.Guid), esSystemType.Guid);
				m.PropertyName = "DocumentId";
				m.NumericPrecision = 0;
				_columns.Add(m);

                m = new esColumnMetadata(ColumnNames.ApprovalProcessGroupId, 2, typeof(System.Guid), esSystemType.Guid);
				m.PropertyName = "ApprovalProcessGroupId";
				m.NumericPrecision = 0;
				_columns.Add(m);

                m = new esColumnMetadata(ColumnNames.ApprovalProcessGroupMemberId, 3, typeof(System.Guid), esSystemType.Guid);
				m.PropertyName = "ApprovalProcessGroupMemberId";
				m.NumericPrecision = 0;
				_columns.Add(m);

                m = new esColumnMetadata(ColumnNames.ModifiedUtc, 4, typeof(System.DateTime), esSystemType.DateTime);
				m.PropertyName = "ModifiedUtc";
				m.NumericPrecision = 0;
				// Marked as having a database default of getutcdate().
				m.HasDefault = true;
				m.Default = @"(getutcdate())";
				_columns.Add(m);

                m = new esColumnMetadata(ColumnNames.ApprovalProcessGroupMemberUserId, 5, typeof(System.Guid), esSystemType.Guid);
				m.PropertyName = "ApprovalProcessGroupMemberUserId";
				m.NumericPrecision = 0;
				// Only this column sets IsNullable.
				m.IsNullable = true;
				_columns.Add(m);
			}
			
			/// <summary>
			/// Returns the instance built by RegisterDelegateesDefault during static
			/// initialization.
			/// </summary>
			static public DocumentApprovalProcessMetadata Meta()
			{
				return meta;
			}
			
			public Guid DataID
			{
				get { return base._dataID; }
			}
			
			/// <summary>
			/// Always false; only the esDefault map is registered.
			/// </summary>
			public bool MultiProviderMode
			{
				get { return false; }
			}
			
			public esColumnMetadataCollection Columns
			{
				get	{ return base._columns; }
			}

			/// <summary>
			/// Looks up a map by name and invokes it. The dictionary indexer throws
			/// KeyNotFoundException for an unregistered name, so the null branch is reached only if
			/// a null delegate was stored.
			/// </summary>
			public esProviderSpecificMetadata GetProviderMetadata(string mapName)
			{
				MapToMeta mapMethod = mapDelegates[mapName];
				if (mapMethod != null)
					return mapMethod(mapName);
				else
					return null;
			}

			/// <summary>
			/// Runs from the _esDefault static initializer. It creates the delegate dictionary and
			/// the single instance if they are absent, registers esDefault, and calls it once to
			/// build and cache the default map. A second call would throw from Dictionary.Add on
			/// the duplicate key.
			/// </summary>
			static private int RegisterDelegateesDefault()
			{
				// This is only executed once per the life of the application
				lock (typeof(DocumentApprovalProcessMetadata))
				{
					if(DocumentApprovalProcessMetadata.mapDelegates == null)
					{
						DocumentApprovalProcessMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
					}
					
					if (DocumentApprovalProcessMetadata.meta == null)
					{
						DocumentApprovalProcessMetadata.meta = new DocumentApprovalProcessMetadata();
					}
					
					MapToMeta mapMethod = new MapToMeta(DocumentApprovalProcessMetadata.meta.esDefault);
					DocumentApprovalProcessMetadata.mapDelegates.Add("esDefault", mapMethod);
					mapMethod("esDefault");
				}
				return 0;
			}
			
			/// <summary>
			/// Builds the provider map on the first call and stores it under "esDefault"; later
			/// calls return that cached object.
			/// </summary>
			private esProviderSpecificMetadata esDefault(string mapName)
			{
				if(!_providerMetadataMaps.ContainsKey(mapName))
				{
					esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
					
					
					
					// SQL Server column types paired with their CLR types.
					meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
					meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
					meta.AddTypeMap("ApprovalProcessGroupId", new esTypeMap("uniqueidentifier", "System.Guid"));
					meta.AddTypeMap("ApprovalProcessGroupMemberId", new esTypeMap("uniqueidentifier", "System.Guid"));
					meta.AddTypeMap("ModifiedUtc", new esTypeMap("datetime", "System.DateTime"));
					meta.AddTypeMap("ApprovalProcessGroupMemberUserId", new esTypeMap("uniqueidentifier", "System.Guid"));			
					
					
					
					// Reads and writes go to the same table.
					meta.Source = "DocumentApprovalProcess";
					meta.Destination = "DocumentApprovalProcess";
					
					// Stored procedures used by the stored-procedure access path;
					// LoadByPrimaryKeyStoredProcedure reaches the last one through
					// es.spLoadByPrimaryKey.
					meta.spInsert = "proc_DocumentApprovalProcessInsert";
					meta.spUpdate = "proc_DocumentApprovalProcessUpdate";
					meta.spDelete = "proc_DocumentApprovalProcessDelete";
					meta.spLoadAll = "proc_DocumentApprovalProcessLoadAll";
					meta.spLoadByPrimaryKey = "proc_DocumentApprovalProcessLoadByPrimaryKey";
					
					this._providerMetadataMaps["esDefault"] = meta;
				}
				
				return this._providerMetadataMaps["esDefault"];
			}

            /// <summary>
            /// Static initializer that triggers the one-time registration. It runs before the
            /// static fields declared below, which is harmless because meta and mapDelegates have
            /// no initializers to overwrite what it assigns.
            /// </summary>
            static private int _esDefault = RegisterDelegateesDefault();

			/// <summary>
			/// Database column names; here they are identical to the property names below.
			/// </summary>
			public class ColumnNames
			{
				public const string Id = "Id";
				public const string DocumentId = "DocumentId";
				public const string ApprovalProcessGroupId = "ApprovalProcessGroupId";
				public const string ApprovalProcessGroupMemberId = "ApprovalProcessGroupMemberId";
				public const string ModifiedUtc = "ModifiedUtc";
				public const string ApprovalProcessGroupMemberUserId = "ApprovalProcessGroupMemberUserId";
			}

			public class PropertyNames
			{
				public const string Id = "Id";
				public const string DocumentId = "DocumentId";
				public const string ApprovalProcessGroupId = "ApprovalProcessGroupId";
				public const string ApprovalProcessGroupMemberId = "ApprovalProcessGroupMemberId";
				public const string ModifiedUtc = "ModifiedUtc";
				public const string ApprovalProcessGroupMemberUserId = "ApprovalProcessGroupMemberUserId";
			}

			static private DocumentApprovalProcessMetadata meta;
			static protected System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;
	}
}
