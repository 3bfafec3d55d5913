/*
 * Describes the four columns of the ViewState table to EntitySpaces and supplies the
 * stored-procedure names and SQL type map used to read and write it. Type initialization runs
 * RegisterDelegateesDefault through the static _esDefault field, which creates the shared instance
 * returned by Meta(), registers the esDefault map delegate and builds that map.
 * GetProviderMetadata later looks the delegate up by map name and gets back the cached map in
 * _providerMetadataMaps.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ViewStateMetadata : esMetadata, IMetadata
	{
		#region Meta Construction
		
		private static ViewStateMetadata meta;
			
		protected static Dictionary<string, MapToMeta> mapDelegates;

		/// <summary>
		/// Builds the columns in ordinal order 0 to 3. Each PropertyName equals its column name,
		/// and only Id is marked as a primary key.
		/// </summary>
		protected ViewStateMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.CreatedUtcTicks, 1, typeof(System.Int64), esSystemType.Int64);
			c.PropertyName = PropertyNames.CreatedUtcTicks;
			c.NumericPrecision = 19;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.ViewStateData, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.ViewStateData;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.HashCode, 3, typeof(System.Int64), esSystemType.Int64);
			c.PropertyName = PropertyNames.HashCode;
			c.NumericPrecision = 19;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
		}
		#endregion		

		/// <summary>
		/// Reading the static field triggers type initialization, which assigns the instance before
		/// it is returned.
		/// </summary>
		public static ViewStateMetadata Meta()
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
			get { return base._columns; } 
		}
		
		#region ColumnNames
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string CreatedUtcTicks = "CreatedUtcTicks";
			public const string ViewStateData = "ViewStateData";
			public const string HashCode = "HashCode";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string CreatedUtcTicks = "CreatedUtcTicks";
			public const string ViewStateData = "ViewStateData";
			public const string HashCode = "HashCode";
		}
		#endregion		
		
		#region Properties	
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for any name other than
			// "esDefault", so the null check only covers a delegate that was registered as null.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
			   return mapMethod(mapName);
			else
			   return null;
		}
		#endregion
		
		#region MAP esDefault
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(ViewStateMetadata))
			{
				if(ViewStateMetadata.mapDelegates == null)
				{
					ViewStateMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (ViewStateMetadata.meta == null)
				{
					ViewStateMetadata.meta = new ViewStateMetadata();
				}
				
				// The delegate is bound to the shared instance and invoked at once, so the
				// esDefault map is built and cached before any caller asks for it. A second
				// registration would throw on the duplicate dictionary key.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}

		private esProviderSpecificMetadata esDefault(string mapName)
		{
        	// Builds the map only when it is absent; later calls return the same cached object.
        	if(!_providerMetadataMaps.ContainsKey(mapName))
        	{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				

				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("CreatedUtcTicks", new esTypeMap("bigint", "System.Int64"));			
				meta.AddTypeMap("ViewStateData", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("HashCode", new esTypeMap("bigint", "System.Int64"));			
				
				meta.Source = "ViewState";
                meta.Destination = "ViewState";
				
				meta.spInsert = "proc_ViewStateInsert";				
				meta.spUpdate = "proc_ViewStateUpdate";		
				meta.spDelete = "proc_ViewStateDelete";
				meta.spLoadAll = "proc_ViewStateLoadAll";
				meta.spLoadByPrimaryKey = "proc_ViewStateLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Declared last but still run during type initialization. Neither meta nor mapDelegates
		/// has an initializer of its own, so nothing resets them afterwards.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
