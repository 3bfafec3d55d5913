/*
 * Describes the ReportFilterWorkQueueArrivalMatch table to EntitySpaces: six columns with their
 * ordinals, types, lengths and database defaults, plus a SQL Server type map, the table name and
 * five stored procedure names. One shared instance is built during static initialization, when the
 * _esDefault field initializer calls RegisterDelegateesDefault. That method also stores an
 * "esDefault" delegate in mapDelegates and runs it once, so the provider map is cached before any
 * caller asks for it. Meta() hands out the shared instance, and GetProviderMetadata looks up the
 * delegate by map name and returns the cached map.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
[Serializable]
public class ReportFilterWorkQueueArrivalMatchMetadata : esMetadata, IMetadata
{

	/// <summary>
	/// Shared instance returned by Meta() and assigned only in RegisterDelegateesDefault. It has no
	/// initializer of its own, so static field initialization does not reset it after registration
	/// has filled it.
	/// </summary>
	private static ReportFilterWorkQueueArrivalMatchMetadata meta;
	
	protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
	
	#region Protected Constructors
	/// <summary>
	/// Protected so instances come only from RegisterDelegateesDefault. Ordinals 0 to 5 give the
	/// column order. Default holds the SQL Server default expression as text, and HasDefault marks
	/// columns the database can fill on insert.
	/// </summary>
	protected ReportFilterWorkQueueArrivalMatchMetadata()
	{
		
		_columns = new esColumnMetadataCollection();
				
		esColumnMetadata c;
		
		c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
		c.PropertyName = "Id";
		c.IsInPrimaryKey = true;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "(newid())";
		_columns.Add(c);
	
				
		c = new esColumnMetadata("ReportFilterWorkQueueArrivalId", 1, typeof(System.Guid), esSystemType.Guid);
		c.PropertyName = "ReportFilterWorkQueueArrivalId";
		c.NumericPrecision = 0;
		_columns.Add(c);
		
				
		c = new esColumnMetadata("MatchType", 2, typeof(string), esSystemType.String);
		c.PropertyName = "MatchType";
		c.CharacterMaxLength = 50;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "('')";
		_columns.Add(c);

		
				
		c = new esColumnMetadata("MatchValue", 3, typeof(string), esSystemType.String);
		c.PropertyName = "MatchValue";
		c.CharacterMaxLength = 560;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "('')";
		_columns.Add(c);

		
				
		// MatchValue2 is the only column here marked nullable. ReportFilterWorkQueueArrivalId has
		// neither a default nor nullability, so a row needs a value for it.
		c = new esColumnMetadata("MatchValue2", 4, typeof(string), esSystemType.String);
		c.PropertyName = "MatchValue2";
		c.CharacterMaxLength = 560;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "('')";
		c.IsNullable = true;
		_columns.Add(c);

		
				
		c = new esColumnMetadata("ItemOrder", 5, typeof(System.Int32), esSystemType.Int32);
		c.PropertyName = "ItemOrder";
		c.NumericPrecision = 10;
		c.HasDefault = true;
		c.Default = "((1))";
		_columns.Add(c);

		
	}
	#endregion
	
	static public ReportFilterWorkQueueArrivalMatchMetadata Meta()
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
        public const string ReportFilterWorkQueueArrivalId = "ReportFilterWorkQueueArrivalId";
        public const string MatchType = "MatchType";
        public const string MatchValue = "MatchValue";
        public const string MatchValue2 = "MatchValue2";
        public const string ItemOrder = "ItemOrder";
    }
    #endregion

    #region PropertyNames
    public class PropertyNames 
    {
        public const string Id = "Id";
        public const string ReportFilterWorkQueueArrivalId = "ReportFilterWorkQueueArrivalId";
        public const string MatchType = "MatchType";
        public const string MatchValue = "MatchValue";
        public const string MatchValue2 = "MatchValue2";
        public const string ItemOrder = "ItemOrder";
    }

    #endregion
    
	/// <summary>
	/// The Dictionary indexer throws KeyNotFoundException for a name that was never registered, so
	/// "esDefault" is the only name that yields metadata.
	/// </summary>
	public esProviderSpecificMetadata GetProviderMetadata(string mapName)
	{
		MapToMeta mapMethod = mapDelegates[mapName];
		
		if (mapMethod != null)
			return mapMethod(mapName);
		else
			return null;
	}

	#region MAP esDefault
	
	private static int RegisterDelegateesDefault()
	{

		lock (typeof(ReportFilterWorkQueueArrivalMatchMetadata))
		{
			if (ReportFilterWorkQueueArrivalMatchMetadata.mapDelegates == null)
			{
				ReportFilterWorkQueueArrivalMatchMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
			}
			
			if (ReportFilterWorkQueueArrivalMatchMetadata.meta == null)
			{
				ReportFilterWorkQueueArrivalMatchMetadata.meta = new ReportFilterWorkQueueArrivalMatchMetadata();
			}
			
			// Invoking the delegate right after registering it builds and caches the provider map
			// now, while the lock is held. Add throws on a duplicate key, so this method depends
			// on running once, from the static initializer below.
			MapToMeta mapMethod = new MapToMeta(meta.esDefault);
			mapDelegates.Add("esDefault", mapMethod);
			mapMethod("esDefault");
		}
		return 0;
	}	
	
	private esProviderSpecificMetadata esDefault(string mapName)
	{
		// The map is built only on the first call for "esDefault". Later calls return the instance
		// cached in _providerMetadataMaps.
		if(!_providerMetadataMaps.ContainsKey(mapName))
		{
			esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
			
			
			
			meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
			meta.AddTypeMap("ReportFilterWorkQueueArrivalId", new esTypeMap("uniqueidentifier", "System.Guid"));
			meta.AddTypeMap("MatchType", new esTypeMap("nvarchar", "System.String"));
			meta.AddTypeMap("MatchValue", new esTypeMap("nvarchar", "System.String"));
			meta.AddTypeMap("MatchValue2", new esTypeMap("nvarchar", "System.String"));
			meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));			
			
			
			
			meta.Source = "ReportFilterWorkQueueArrivalMatch";
			meta.Destination = "ReportFilterWorkQueueArrivalMatch";
			
			meta.spInsert = "proc_ReportFilterWorkQueueArrivalMatchInsert";				
			meta.spUpdate = "proc_ReportFilterWorkQueueArrivalMatchUpdate";		
			meta.spDelete = "proc_ReportFilterWorkQueueArrivalMatchDelete";
			meta.spLoadAll = "proc_ReportFilterWorkQueueArrivalMatchLoadAll";
			meta.spLoadByPrimaryKey = "proc_ReportFilterWorkQueueArrivalMatchLoadByPrimaryKey";
						
			this._providerMetadataMaps["esDefault"] = meta;
		}

		return this._providerMetadataMaps["esDefault"];
	}
	
	/// <summary>
	/// Declared after meta and mapDelegates so that calling RegisterDelegateesDefault here runs the
	/// whole registration during the type's static initialization. The returned 0 serves no other
	/// purpose.
	/// </summary>
	private static int _esDefault = ReportFilterWorkQueueArrivalMatchMetadata.RegisterDelegateesDefault();
	#endregion
	
}

}
