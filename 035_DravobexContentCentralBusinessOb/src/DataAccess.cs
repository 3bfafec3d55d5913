/*
 * Describes the ExternalDataSource table to the EntitySpaces framework as two cooperating types.
 * esExternalDataSourceQuery exposes each column as a typed query item for building query
 * conditions. ExternalDataSourceMetadata is a process-wide singleton holding the column list
 * (ordinal, CLR type, length, database default) and a provider map of SQL types, table name and
 * stored procedure names. The static field initializer at the bottom creates that singleton and
 * registers and builds the "esDefault" map, so both exist before Meta() can return.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	#region ExternalDataSource
	/// <summary>
	/// Encapsulates the 'ExternalDataSource' table
	/// </summary>
	
	[Serializable]
	public abstract class esExternalDataSourceQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		/// <summary>
		/// Every query item below resolves its column through this shared metadata, so column names
		/// and types here must match ExternalDataSourceMetadata.
		/// </summary>
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return ExternalDataSourceMetadata.Meta();
			}
		}	
		
	    /// <summary>
	    /// Each getter builds a new esQueryItem tying this query to one column name and
	    /// esSystemType; an expression such as query.Id == value then yields a condition for Where.
	    /// </summary>
	    public EntitySpaces.Interfaces.esQueryItem Id
        {
            get { return new EntitySpaces.Interfaces.esQueryItem(this, ExternalDataSourceMetadata.ColumnNames.Id, EntitySpaces.Interfaces.esSystemType.Guid); }
        }
		
        public EntitySpaces.Interfaces.esQueryItem Name
        {
            get { return new EntitySpaces.Interfaces.esQueryItem(this, ExternalDataSourceMetadata.ColumnNames.Name, EntitySpaces.Interfaces.esSystemType.String); }
        }
		
        public EntitySpaces.Interfaces.esQueryItem Description
        {
            get { return new EntitySpaces.Interfaces.esQueryItem(this, ExternalDataSourceMetadata.ColumnNames.Description, EntitySpaces.Interfaces.esSystemType.String); }
        }
		
        public EntitySpaces.Interfaces.esQueryItem DataSourceType
        {
            get { return new EntitySpaces.Interfaces.esQueryItem(this, ExternalDataSourceMetadata.ColumnNames.DataSourceType, EntitySpaces.Interfaces.esSystemType.String); }
        }
		
        public EntitySpaces.Interfaces.esQueryItem OdbcDsn
        {
            get { return new EntitySpaces.Interfaces.esQueryItem(this, ExternalDataSourceMetadata.ColumnNames.OdbcDsn, EntitySpaces.Interfaces.esSystemType.String); }
        }
		
        public EntitySpaces.Interfaces.esQueryItem OdbcUsername
        {
            get { return new EntitySpaces.Interfaces.esQueryItem(this, ExternalDataSourceMetadata.ColumnNames.OdbcUsername, EntitySpaces.Interfaces.esSystemType.String); }
        }
		
        public EntitySpaces.Interfaces.esQueryItem OdbcPassword
        {
            get { return new EntitySpaces.Interfaces.esQueryItem(this, ExternalDataSourceMetadata.ColumnNames.OdbcPassword, EntitySpaces.Interfaces.esSystemType.String); }
        }
		
        /// <summary>
        /// Boolean here matches the column declared as System.Boolean in the metadata and typed as
        /// bit in the esDefault map.
        /// </summary>
        public EntitySpaces.Interfaces.esQueryItem UseBracketedConnectionString
        {
            get { return new EntitySpaces.Interfaces.esQueryItem(this, ExternalDataSourceMetadata.ColumnNames.UseBracketedConnectionString, EntitySpaces.Interfaces.esSystemType.Boolean); }
        }
		
	}
	

	[Serializable]
	public class ExternalDataSourceMetadata : EntitySpaces.Core.esMetadata, EntitySpaces.Interfaces.IMetadata
	{
		/// <summary>
		/// Singleton instance, created once inside RegisterDelegateesDefault and returned by
		/// Meta().
		/// </summary>
		static private ExternalDataSourceMetadata meta;
		/// <summary>
		/// Map name to builder delegate; this class registers only "esDefault", so every other name
		/// is absent.
		/// </summary>
		static protected System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;

		/// <summary>
		/// The constructor is protected, so outside code cannot create instances and uses Meta()
		/// instead. Columns are added in ordinal order 0 to 7, and each ordinal is the second
		/// constructor argument.
		/// </summary>
		protected ExternalDataSourceMetadata()
		{
			_columns = new EntitySpaces.Interfaces.esColumnMetadataCollection();
			EntitySpaces.Interfaces.esColumnMetadata c;
			
			// Id is the only primary key column; its default expression is evaluated by the
			// database on insert.
			c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
            c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
 			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			// Text columns carry CharacterMaxLength plus an empty-string default expression: 50
			// characters for this one, 128 for Description and 256 for OdbcPassword.
			c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.Name, 1, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
            c.PropertyName = PropertyNames.Name;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
 			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.Description, 2, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
            c.PropertyName = PropertyNames.Description;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
 			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.DataSourceType, 3, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
            c.PropertyName = PropertyNames.DataSourceType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
 			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.OdbcDsn, 4, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
            c.PropertyName = PropertyNames.OdbcDsn;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
 			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.OdbcUsername, 5, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
            c.PropertyName = PropertyNames.OdbcUsername;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
 			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.OdbcPassword, 6, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
            c.PropertyName = PropertyNames.OdbcPassword;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
 			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			// No CharacterMaxLength is set for this column; its database default is the bit value
			// 0.
			c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.UseBracketedConnectionString, 7, typeof(System.Boolean), EntitySpaces.Interfaces.esSystemType.Boolean);
            c.PropertyName = PropertyNames.UseBracketedConnectionString;
			c.NumericPrecision = 0;
 			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
		}	
		
	
		/// <summary>
		/// Reading the static field triggers the type's static initializers first, so this returns
		/// the instance built by RegisterDelegateesDefault rather than null.
		/// </summary>
		static public ExternalDataSourceMetadata Meta()
		{
			return meta;
		}	
	
		public System.Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Returning false reports a single provider mapping.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		public EntitySpaces.Interfaces.esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}	
		
	    #region ColumnNames
        public class ColumnNames
        {
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Description = "Description";
            public const string DataSourceType = "DataSourceType";
            public const string OdbcDsn = "OdbcDsn";
            public const string OdbcUsername = "OdbcUsername";
            public const string OdbcPassword = "OdbcPassword";
            public const string UseBracketedConnectionString = "UseBracketedConnectionString";
        }
        #endregion	
        
        #region PropertyNames
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Description = "Description";
            public const string DataSourceType = "DataSourceType";
            public const string OdbcDsn = "OdbcDsn";
            public const string OdbcUsername = "OdbcUsername";
            public const string OdbcPassword = "OdbcPassword";
            public const string UseBracketedConnectionString = "UseBracketedConnectionString";
        }
        #endregion		
        /// <summary>
        /// An unregistered map name makes the dictionary indexer throw KeyNotFoundException before
        /// the null check is reached. For "esDefault" the delegate returns the cached provider map.
        /// </summary>
        public EntitySpaces.Interfaces.esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            MapToMeta mapDelegate = mapDelegates[mapName];

            if (mapDelegate != null)
                return mapDelegate(mapName);
            else
                return null;
        }

		#region esDefault

		/// <summary>
		/// Runs once, from the static initializer of _esDefault. The lock covers creation of the
		/// dictionary and singleton and the registration. Calling it a second time would make
		/// Dictionary.Add throw for the duplicate "esDefault" key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(ExternalDataSourceMetadata))
			{
				if (ExternalDataSourceMetadata.mapDelegates == null)
				{
					ExternalDataSourceMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, MapToMeta>();
				}

				if (ExternalDataSourceMetadata.meta == null)
				{
					ExternalDataSourceMetadata.meta = new ExternalDataSourceMetadata();
				}

				// The delegate is bound to the singleton instance. Invoking it at once builds and
				// caches the provider map, so later GetProviderMetadata calls only read it.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// Builds the provider map only when _providerMetadataMaps lacks mapName. It stores and
		/// returns the entry under the fixed key "esDefault".
		/// </summary>
		private EntitySpaces.Interfaces.esProviderSpecificMetadata esDefault(string mapName)
		{
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				EntitySpaces.Interfaces.esProviderSpecificMetadata meta = new EntitySpaces.Interfaces.esProviderSpecificMetadata();

				// Each entry pairs a column name with its SQL Server type and CLR type. The names
				// must equal ColumnNames.
				meta.AddTypeMap("Id", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Name", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Description", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DataSourceType", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("OdbcDsn", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("OdbcUsername", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("OdbcPassword", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("UseBracketedConnectionString", new EntitySpaces.Interfaces.esTypeMap("bit", "System.Boolean"));

				// Reads and writes both target the ExternalDataSource table.
				meta.Source = "ExternalDataSource";
				meta.Destination = "ExternalDataSource";

				// Stored procedure names for insert, update, delete, load-all and load-by-key
				// operations.
				meta.spInsert = "proc_ExternalDataSourceInsert";
				meta.spUpdate = "proc_ExternalDataSourceUpdate";
				meta.spDelete = "proc_ExternalDataSourceDelete";
				meta.spLoadAll = "proc_ExternalDataSourceLoadAll";
				meta.spLoadByPrimaryKey = "proc_ExternalDataSourceLoadByPrimaryKey";

				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion

		/// <summary>
		/// Assigning this static field is what runs the registration when the type is initialized;
		/// the stored 0 is never read here.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

	}
	#endregion
}
