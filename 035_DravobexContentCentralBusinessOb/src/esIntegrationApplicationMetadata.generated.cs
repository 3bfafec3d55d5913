/*
 * Column and provider metadata for the IntegrationApplication table, held in one static instance.
 * During type initialization the _esDefault field initializer runs RegisterDelegateesDefault. That
 * method creates the instance, stores the esDefault mapping delegate and calls it once, so the
 * provider metadata is built up front. The constructor lists the two columns with their ordinals,
 * key flag, length and database defaults. GetProviderMetadata looks up a map name and returns the
 * cached SQL types, table names and stored procedure names.
 */
using System;
using System.Data.SqlTypes;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class IntegrationApplicationMetadata : esMetadata, IMetadata
	{
		private static IntegrationApplicationMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor

		protected IntegrationApplicationMetadata()
		{
		
			_columns = new esColumnMetadataCollection();

		
			esColumnMetadata c;

			// Id is ordinal 0 and the only primary-key column; its default is the database
			// expression newid(), so the database can supply the key.
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
		
			c = new esColumnMetadata("Application", 1, typeof(string), esSystemType.String);
			c.PropertyName = "Application";
			// Application holds at most 50 characters.
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
		}
				
		#endregion
	
		/// <summary>
		/// Reading the static field triggers type initialization first, so the instance built by
		/// RegisterDelegateesDefault is in place when this returns.
		/// </summary>
		static public IntegrationApplicationMetadata Meta()
		{
			return meta;
		}	
		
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
			get	{ return base._columns; }
		}
	
		#region ColumnNames
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string Application = "Application";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string Application = "Application";
		}
		#endregion	
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// An unknown map name throws KeyNotFoundException from the dictionary indexer before
			// the null check is reached.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault
		/// <summary>
		/// Maps to IntegrationApplication.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(IntegrationApplicationMetadata))
			{
				if(IntegrationApplicationMetadata.mapDelegates == null)
				{
					IntegrationApplicationMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (IntegrationApplicationMetadata.meta == null)
				{
					IntegrationApplicationMetadata.meta = new IntegrationApplicationMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the delegate once builds and caches the provider metadata during type
				// initialization.
				mapMethod("esDefault");
			}
			return 0;
		}
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The metadata is built only on the first call and stored under esDefault; later calls
			// return the cached object.
			if(!_providerMetadataMaps.ContainsKey(mapName))			
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("Application", new esTypeMap("nvarchar", "System.String"));
							
	
				meta.Source = "IntegrationApplication";
				meta.Destination = "IntegrationApplication";
				
				meta.spInsert = "proc_IntegrationApplicationInsert";				
				meta.spUpdate = "proc_IntegrationApplicationUpdate";		
				meta.spDelete = "proc_IntegrationApplicationDelete";
				meta.spLoadAll = "proc_IntegrationApplicationLoadAll";
				meta.spLoadByPrimaryKey = "proc_IntegrationApplicationLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Evaluating this initializer during type initialization is what creates meta and
		/// registers the esDefault map.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
