/*
 * Maps one row of the RememberLogin table (a GUID key, a user GUID, series and token GUIDs and a
 * UTC creation time) onto a single-record entity, a query class and a metadata singleton. Loading
 * by primary key uses either a dynamic query from GetDynamicQuery or a stored-procedure call. The
 * path is chosen by the connection's or the caller's SQL access type, and query results flow back
 * through OnQueryLoaded once InitQuery has wired the delegate. Typed properties read and write the
 * row through the base class and raise PropertyChanged when a set reports a change, while
 * esStrings exposes the same columns as text. RememberLoginMetadata is built once by a static
 * initializer that also registers and fills the esDefault provider map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esRememberLogin : EntitySpaces.Core.esEntity, System.ComponentModel.INotifyPropertyChanged
	{
	
		#region MethodsTopMembers

		/// <summary>
		/// Derived classes override this to supply a ready query; the dynamic load path calls Where
		/// on the result directly, so it must return a non-null query there.
		/// </summary>
		virtual protected esRememberLoginQuery GetDynamicQuery()
		{
			return null;
		}

		public esRememberLogin()
		{
		}

		public esRememberLogin(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// The access type of this entity's connection picks the path: DynamicSQL filters on Id
		/// with a dynamic query, and any other value calls the primary-key stored procedure. The
		/// result is whatever the chosen load returns.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
	
		/// <summary>
		/// Same dispatch as the overload above, except that the caller supplies the access type
		/// instead of the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// If InitQuery has run on this query, Load hands the rows to OnQueryLoaded, which
			// fills this entity and rejects more than one row.
			esRememberLoginQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The single parameter is keyed "Id", the same name as the primary-key column.
			parms.Add("Id",id);

			return base.Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
			
		#region Properties

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged with the given name; with no subscribers nothing happens.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Applies the keys one by one through SetProperty; an unknown key throws partway through,
		/// and the keys applied before it stay set.
		/// </summary>
		override public void SetProperties(System.Collections.IDictionary values)
		{
			foreach(string propertyName in values.Keys)
			{
				SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// If no row exists yet, AddNew creates one first. For a name in the metadata, null or
		/// string values go through str, which parses text. Other values are assigned only when
		/// their runtime type matches the column, and values of any other type are skipped without
		/// error. A name missing from the metadata but present in the row's table is written
		/// straight to the row; any other name throws.
		/// </summary>
		override public void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null also lands in this branch, so SetProperty("Token", null) reaches str.Token
				// and clears the column, as does the string "".
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;						
						case "UserId": this.str.UserId = (string)value; break;						
						case "Series": this.str.Series = (string)value; break;						
						case "Token": this.str.Token = (string)value; break;						
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;
						default: break;
					}
				}
				else
				{
					switch (name)
					{
						case "Id":
							// Example: SetProperty("UserId", 42) passes an Int32, which is not
							// System.Guid, so UserId keeps its value and no exception is raised.
							if (value == null || value.GetType().ToString() == "System.Guid") 
								this.Id = (System.Guid?)value;
							break;
						case "UserId":
							if (value == null || value.GetType().ToString() == "System.Guid") 
								this.UserId = (System.Guid?)value;
							break;
						case "Series":
							if (value == null || value.GetType().ToString() == "System.Guid") 
								this.Series = (System.Guid?)value;
							break;
						case "Token":
							if (value == null || value.GetType().ToString() == "System.Guid") 
								this.Token = (System.Guid?)value;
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
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(RememberLoginMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(RememberLoginMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged("Id");
			}
		}
		
		/// <summary>
		/// Cached related User for UserId; the UserId setter clears it whenever the key changes, so
		/// it cannot keep pointing at the previous user.
		/// </summary>
		[CLSCompliant(false)]
		internal protected User _UpToUserByUserId;
		
		virtual public System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(RememberLoginMetadata.ColumnNames.UserId);
			}
			
			set
			{
				// When the change goes through, the cached User is dropped and two notifications
				// fire, UpToUserByUserId first and then UserId.
				if(base.SetSystemGuid(RememberLoginMetadata.ColumnNames.UserId, value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					this.OnPropertyChanged("UserId");
				}
			}
		}
		
		virtual public System.Guid? Series
		{
			get
			{
				return base.GetSystemGuid(RememberLoginMetadata.ColumnNames.Series);
			}
			
			set
			{
				if(base.SetSystemGuid(RememberLoginMetadata.ColumnNames.Series, value))
					this.OnPropertyChanged("Series");
			}
		}
		
		virtual public System.Guid? Token
		{
			get
			{
				return base.GetSystemGuid(RememberLoginMetadata.ColumnNames.Token);
			}
			
			set
			{
				if(base.SetSystemGuid(RememberLoginMetadata.ColumnNames.Token, value))
					this.OnPropertyChanged("Token");
			}
		}
		
		virtual public System.DateTime? CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(RememberLoginMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(RememberLoginMetadata.ColumnNames.CreatedUtc, value))
					this.OnPropertyChanged("CreatedUtc");
			}
		}
		
		/// <summary>
		/// Created on first access and kept in esstrings; Browsable(false) keeps it out of property
		/// grids.
		/// </summary>
		[BrowsableAttribute( false )]
		public esRememberLogin.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esRememberLogin.esStrings(this);
				}
				return esstrings;
			}
		}
		#endregion
		
		#region EventHandlers
	
		/// <summary>
		/// Has to run on a query before Load, so that the query uses this entity's connection and
		/// its results come back through OnQueryLoaded.
		/// </summary>
		protected void InitQuery(esRememberLoginQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is populated before the count check, so with two rows it has already been
			// filled when the exception is thrown.
			bool retVal = this.PopulateEntity(table);
			if(this.RowCount > 1)throw new Exception("esRememberLogin can only hold one record of data");
			return retVal;
		}
		#endregion
		
		/// <summary>
		/// NonSerialized, so after deserialization this is null and str rebuilds the wrapper on its
		/// next access.
		/// </summary>
		[NonSerialized]
		private esRememberLogin.esStrings esstrings;

		/// <summary>
		/// Getters return "" for null and Convert.ToString of the value otherwise. Setters treat
		/// null or "" as null and parse anything else, so malformed text throws from the Guid
		/// constructor or from Convert.ToDateTime.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esRememberLogin entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Id = null;								
					else
						entity.Id = new System.Guid(value);									
				}
			}
			
			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.UserId = null;								
					else
						entity.UserId = new System.Guid(value);									
				}
			}
			
			public System.String Series
			{
				get
				{
					System.Guid? data = entity.Series;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Series = null;								
					else
						entity.Series = new System.Guid(value);									
				}
			}
			
			public System.String Token
			{
				get
				{
					System.Guid? data = entity.Token;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Token = null;								
					else
						entity.Token = new System.Guid(value);									
				}
			}
			
			public System.String CreatedUtc
			{
				get
				{
					System.DateTime? data = entity.CreatedUtc;
					// Convert.ToString formats the DateTime with the current culture, and the
					// setter parses with Convert.ToDateTime, so a round trip relies on the same
					// culture on both sides.
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.CreatedUtc = null;								
					else
						entity.CreatedUtc = System.Convert.ToDateTime(value);									
				}
			}
			
			private esRememberLogin entity;
		}
	}
	
	/// <summary>
	/// Each column property returns a new query item bound to this query with the column name and
	/// system type, which is what expressions such as query.Id == id in the dynamic load are built
	/// from.
	/// </summary>
	[Serializable]
	abstract public class esRememberLoginQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return RememberLoginMetadata.Meta();
			}
		}	
		
		public EntitySpaces.Interfaces.esQueryItem Id
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, RememberLoginMetadata.ColumnNames.Id, EntitySpaces.Interfaces.esSystemType.Guid);
			}
		}
		
		public EntitySpaces.Interfaces.esQueryItem UserId
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, RememberLoginMetadata.ColumnNames.UserId, EntitySpaces.Interfaces.esSystemType.Guid);
			}
		}
		
		public EntitySpaces.Interfaces.esQueryItem Series
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, RememberLoginMetadata.ColumnNames.Series, EntitySpaces.Interfaces.esSystemType.Guid);
			}
		}
		
		public EntitySpaces.Interfaces.esQueryItem Token
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, RememberLoginMetadata.ColumnNames.Token, EntitySpaces.Interfaces.esSystemType.Guid);
			}
		}
		
		public EntitySpaces.Interfaces.esQueryItem CreatedUtc
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, RememberLoginMetadata.ColumnNames.CreatedUtc, EntitySpaces.Interfaces.esSystemType.DateTime);
			}
		}
	}
	
	[Serializable]
	public class RememberLoginMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor

		/// <summary>
		/// Columns get ordinals 0 to 4 in declaration order, and Id is the only primary-key column.
		/// Id, Series, Token and CreatedUtc carry database default expressions held as text, while
		/// UserId has none.
		/// </summary>
		protected RememberLoginMetadata()
		{
			_columns = new EntitySpaces.Interfaces.esColumnMetadataCollection();

			esColumnMetadata c;

			c = new esColumnMetadata(RememberLoginMetadata.ColumnNames.Id, 0, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);

			c.PropertyName = RememberLoginMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
				c.Default = @"(newid())";
			_columns.Add(c);
			
			c = new esColumnMetadata(RememberLoginMetadata.ColumnNames.UserId, 1, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);

			c.PropertyName = RememberLoginMetadata.PropertyNames.UserId;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			c = new esColumnMetadata(RememberLoginMetadata.ColumnNames.Series, 2, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);

			c.PropertyName = RememberLoginMetadata.PropertyNames.Series;
			c.NumericPrecision = 0;
			c.HasDefault = true;
				c.Default = @"(newid())";
			_columns.Add(c);
			
			c = new esColumnMetadata(RememberLoginMetadata.ColumnNames.Token, 3, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);

			c.PropertyName = RememberLoginMetadata.PropertyNames.Token;
			c.NumericPrecision = 0;
			c.HasDefault = true;
				c.Default = @"(newid())";
			_columns.Add(c);
			
			c = new esColumnMetadata(RememberLoginMetadata.ColumnNames.CreatedUtc, 4, typeof(System.DateTime), EntitySpaces.Interfaces.esSystemType.DateTime);

			c.PropertyName = RememberLoginMetadata.PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
				c.Default = @"(getutcdate())";
			_columns.Add(c);
		}
		#endregion

		/// <summary>
		/// Returns the singleton created in RegisterDelegateesDefault during static initialization.
		/// </summary>
		static public RememberLoginMetadata Meta()
		{
			return meta;
		}	
		
		public System.Guid DataID 
		{
			get
			{
				return base._dataID;
			}
		}

		public bool MultiProviderMode 
		{
			get 
			{
				return false;
			}
		}

		public EntitySpaces.Interfaces.esColumnMetadataCollection Columns 
		{
			get  
			{
				return base._columns;
			}
		}
		
		/// <summary>
		/// Only "esDefault" is ever registered, and the Dictionary indexer throws
		/// KeyNotFoundException for any other name.
		/// </summary>
		public EntitySpaces.Interfaces.esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];
			
			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		/// <summary>
		/// Runs from the static initializer of _esDefault under a lock on the type. It creates the
		/// dictionary and singleton if they are missing, registers the esDefault delegate and calls
		/// it once to build the map. A second registration would throw, because Dictionary.Add
		/// rejects the duplicate key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(RememberLoginMetadata))
			{
				if(RememberLoginMetadata.mapDelegates == null)
				{
					RememberLoginMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(RememberLoginMetadata.meta == null)
				{
					RememberLoginMetadata.meta = new RememberLoginMetadata();
				}
				
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			return 0;		
		}
		
		/// <summary>
		/// Builds the provider metadata on the first call and caches it in _providerMetadataMaps;
		/// later calls return the cached object under the "esDefault" key.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				
				meta.AddTypeMap(RememberLoginMetadata.ColumnNames.Id, new esTypeMap(@"uniqueidentifier", @"System.Guid"));
				meta.AddTypeMap(RememberLoginMetadata.ColumnNames.UserId, new esTypeMap(@"uniqueidentifier", @"System.Guid"));
				meta.AddTypeMap(RememberLoginMetadata.ColumnNames.Series, new esTypeMap(@"uniqueidentifier", @"System.Guid"));
				meta.AddTypeMap(RememberLoginMetadata.ColumnNames.Token, new esTypeMap(@"uniqueidentifier", @"System.Guid"));
				meta.AddTypeMap(RememberLoginMetadata.ColumnNames.CreatedUtc, new esTypeMap(@"datetime", @"System.DateTime"));			
				
				
				
				// Source and Destination name the same table, so reads and writes both go to
				// RememberLogin.
				meta.Source = "RememberLogin";
				meta.Destination = "RememberLogin";
				
				meta.spInsert = "proc_RememberLoginInsert";				
				meta.spUpdate = "proc_RememberLoginUpdate";		
				meta.spDelete = "proc_RememberLoginDelete";
				meta.spLoadAll = "proc_RememberLoginLoadAll";
				meta.spLoadByPrimaryKey = "proc_RememberLoginLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion
		
		/// <summary>
		/// The initializer runs when the type initializes, and its value 0 is not read. meta and
		/// mapDelegates are declared later without initializers, so the objects created here are
		/// not overwritten afterwards.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

		#region Property Names
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string UserId = "UserId";
			public const string Series = "Series";
			public const string Token = "Token";
			public const string CreatedUtc = "CreatedUtc";
		}
		#endregion	
		
		#region Column Names
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string UserId = "UserId";
			public const string Series = "Series";
			public const string Token = "Token";
			public const string CreatedUtc = "CreatedUtc";
		}
		#endregion	
		
		private static RememberLoginMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;
	}
}
