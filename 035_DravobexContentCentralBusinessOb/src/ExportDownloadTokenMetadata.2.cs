/*
 * Describes the ExportDownloadToken table to EntitySpaces, keyed by the Token Guid, with no
 * database default recorded for any column. As with the other metadata classes, the static
 * _esDefault initializer runs RegisterDelegateesDefault during type initialization. That call
 * creates the shared instance whose constructor fills the column list. It then registers and runs
 * esDefault, which caches the map of SQL Server types, table name and stored procedure names.
 * esExportDownloadTokenQuery reads this instance through Meta(), and GetProviderMetadata returns
 * the cached map.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ExportDownloadTokenMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The shared instance, set only inside RegisterDelegateesDefault.
		/// </summary>
		private static ExportDownloadTokenMetadata meta;
		
		/// <summary>
		/// Holds only the "esDefault" builder delegate.
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		/// <summary>
		/// None of the five columns sets IsNullable or HasDefault, so all are recorded as required
		/// and no value is recorded as database-supplied. Ordinals 0 to 4 follow the order of the
		/// Add calls.
		/// </summary>
		protected ExportDownloadTokenMetadata()
		{
			_columns = new esColumnMetadataCollection();

			esColumnMetadata c;
			// The only primary-key column.
			c = new esColumnMetadata("Token", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ExportDownloadTokenMetadata.PropertyNames.Token;  
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata("UserId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ExportDownloadTokenMetadata.PropertyNames.UserId;  
            c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata("FileName", 2, typeof(System.String), esSystemType.String);
			c.PropertyName = ExportDownloadTokenMetadata.PropertyNames.FileName;  
       		c.CharacterMaxLength = 260;
            c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata("CreatedUtc", 3, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = ExportDownloadTokenMetadata.PropertyNames.CreatedUtc;  
            c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata("ExpiresUtc", 4, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = ExportDownloadTokenMetadata.PropertyNames.ExpiresUtc;  
            c.NumericPrecision = 0;
			_columns.Add(c);

		}
		
		/// <summary>
		/// Returns the shared instance. Reading the static field runs type initialization first, so
		/// the instance is already built.
		/// </summary>
		static public ExportDownloadTokenMetadata Meta()
		{
			return meta;
		}	

        public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// False because only one provider map exists.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

        public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

		
		#region ColumnNames
		/// <summary>
		/// Column names. They equal the PropertyNames values here, but row access and property
		/// lookups each use their own set.
		/// </summary>
		public class ColumnNames
		{ 
            public const string Token = "Token";
            public const string UserId = "UserId";
            public const string FileName = "FileName";
            public const string CreatedUtc = "CreatedUtc";
            public const string ExpiresUtc = "ExpiresUtc";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
            public const string Token = "Token";
            public const string UserId = "UserId";
            public const string FileName = "FileName";
            public const string CreatedUtc = "CreatedUtc";
            public const string ExpiresUtc = "ExpiresUtc";
		}
		#endregion
        #region DelegateMethods
        /// <summary>
        /// Runs the delegate registered under mapName. An unregistered name makes the dictionary
        /// indexer throw KeyNotFoundException.
        /// </summary>
        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            MapToMeta mapMethod = mapDelegates[mapName];

            if (mapMethod != null)
            {
                return mapMethod(mapName);
            }
            else
            {
                return null;

            }
          
        }
        #endregion       

        #region MAP esDefault
        /// <summary>
        /// Runs once from the static initializer. Under a lock on the type object it creates the
        /// dictionary and the instance, registers esDefault and calls it so the map is cached. A
        /// repeat call would fail on the duplicate "esDefault" key in Dictionary.Add.
        /// </summary>
        private static int RegisterDelegateesDefault()
        {

            lock (typeof(ExportDownloadTokenMetadata))
            {

                if (ExportDownloadTokenMetadata.mapDelegates == null)
                {
                    ExportDownloadTokenMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
                }

                if (ExportDownloadTokenMetadata.meta == null)
                {
                    ExportDownloadTokenMetadata.meta = new ExportDownloadTokenMetadata();
                }

                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                mapMethod("esDefault");

            }

            return 0;

        }
        /// <summary>
        /// Builds the map on the first call, stores it under "esDefault" and returns the stored map
        /// on every later call.
        /// </summary>
        private esProviderSpecificMetadata esDefault(string mapName)
        {

            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();


                // The SQL Server type and .NET type for each column; both UTC columns map to
                // datetime.
                meta.AddTypeMap("Token", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("FileName", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
                meta.AddTypeMap("ExpiresUtc", new esTypeMap("datetime", "System.DateTime"));			


                meta.Source = "ExportDownloadToken";
                meta.Destination = "ExportDownloadToken";
                
                // Procedure names for insert, update, delete, load-all and load-by-key when
                // stored-procedure access is used.
                meta.spInsert = "proc_ExportDownloadTokenInsert";                
                meta.spUpdate = "proc_ExportDownloadTokenUpdate";
                meta.spDelete = "proc_ExportDownloadTokenDelete";
                meta.spLoadAll = "proc_ExportDownloadTokenLoadAll";
                meta.spLoadByPrimaryKey = "proc_ExportDownloadTokenLoadByPrimaryKey";
                

                this._providerMetadataMaps["esDefault"] = meta;
            }

            return this._providerMetadataMaps["esDefault"];
        }

        #endregion

        /// <summary>
        /// Exists only to trigger RegisterDelegateesDefault at type initialization.
        /// </summary>
        static private int _esDefault = ExportDownloadTokenMetadata.RegisterDelegateesDefault();
	}
}
