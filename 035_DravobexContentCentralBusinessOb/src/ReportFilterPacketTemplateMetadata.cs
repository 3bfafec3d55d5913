/*
 * Describes the ReportFilterPacketTemplate table to EntitySpaces: a Guid key plus two Guid columns
 * linking a report template and a packet template. Static initialization builds the shared
 * instance, registers the esDefault builder and runs it once, so Meta() and
 * GetProviderMetadata("esDefault") work from first use. The provider map supplies the SQL types,
 * the table name and the stored procedure names.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
#region ReportFilterPacketTemplateMetadata

/// <summary>
/// Encapsulates the 'ReportFilterPacketTemplate' table
/// </summary>

[Serializable]
public class ReportFilterPacketTemplateMetadata : esMetadata, IMetadata
{
    #region Protected Constructor

	protected ReportFilterPacketTemplateMetadata()
	{
		_columns = new esColumnMetadataCollection();
		esColumnMetadata c;

		// Id is the key and defaults to newid() in the database. The other two columns are neither
		// nullable nor defaulted, so every row must supply both.
		c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
		c.PropertyName = "Id";
		c.IsInPrimaryKey = true;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default =  "(newid())" ;
		_columns.Add(c);

		c = new esColumnMetadata("ReportTemplateId", 1, typeof(System.Guid), esSystemType.Guid);
		c.PropertyName = "ReportTemplateId";
		c.NumericPrecision = 0;
		_columns.Add(c);

		c = new esColumnMetadata("PacketTemplateId", 2, typeof(System.Guid), esSystemType.Guid);
		c.PropertyName = "PacketTemplateId";
		c.NumericPrecision = 0;
		_columns.Add(c);
	}
    #endregion
	
	static public ReportFilterPacketTemplateMetadata Meta()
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

	#region MetadataReader Implementation	
    
	public esColumnMetadataCollection Columns
	{
		get	{ return base._columns; }
	}

	#endregion
		
	#region Properties


	/// <summary>
	/// These constants must stay equal to the names given to esColumnMetadata and to the type map
	/// keys; the query class reads ColumnNames to build its items.
	/// </summary>
	public class PropertyNames
	{
		public const string Id = "Id";
		public const string ReportTemplateId = "ReportTemplateId";
		public const string PacketTemplateId = "PacketTemplateId";
	}

    #endregion	
	
	#region ColumnNames
    public class ColumnNames
    {
        public const string Id = "Id";
        public const string ReportTemplateId = "ReportTemplateId";
        public const string PacketTemplateId = "PacketTemplateId";
    }
	#endregion
	
	/// <summary>
	/// Only "esDefault" is registered, so any other name makes the Dictionary indexer throw
	/// KeyNotFoundException.
	/// </summary>
	public esProviderSpecificMetadata GetProviderMetadata(string mapName)
	{
		MapToMeta mapMethod = mapDelegates[mapName];

		if (mapMethod != null)
			return mapMethod(mapName);
		else
			return null;
	}

	#region Private Methods

	/// <summary>
	/// Called once, under a type lock, as the initializer of _esDefault; a second call would throw
	/// on the duplicate esDefault key in mapDelegates.Add.
	/// </summary>
	private static int RegisterDelegateesDefault()
	{
		lock (typeof(ReportFilterPacketTemplateMetadata))
		{
			if(ReportFilterPacketTemplateMetadata.mapDelegates == null)
			{
                ReportFilterPacketTemplateMetadata.mapDelegates =
                    new Dictionary<string, MapToMeta>();
			}
			
			if (meta == null)
			{
				meta = new ReportFilterPacketTemplateMetadata();
			}
			
			MapToMeta mapMethod = new MapToMeta(meta.esDefault);
			mapDelegates.Add("esDefault", mapMethod);
			mapMethod("esDefault");
		}
		
		return 0;
	}
	
	/// <summary>
	/// Builds the map on the first call and caches it under esDefault; the local meta hides the
	/// static field of the same name.
	/// </summary>
	private esProviderSpecificMetadata esDefault(string mapName)
	{
		if(!_providerMetadataMaps.ContainsKey(mapName))
		{
			esProviderSpecificMetadata meta = new esProviderSpecificMetadata();


			meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
			meta.AddTypeMap("ReportTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
			meta.AddTypeMap("PacketTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));			
			
			
			
			meta.Source = "ReportFilterPacketTemplate";
			meta.Destination = "ReportFilterPacketTemplate";
			
			meta.spInsert = "proc_ReportFilterPacketTemplateInsert";
			meta.spUpdate = "proc_ReportFilterPacketTemplateUpdate";
			meta.spDelete = "proc_ReportFilterPacketTemplateDelete";
			meta.spLoadAll = "proc_ReportFilterPacketTemplateLoadAll";
			meta.spLoadByPrimaryKey = "proc_ReportFilterPacketTemplateLoadByPrimaryKey";
						
			this._providerMetadataMaps["esDefault"] = meta;
		}

		return this._providerMetadataMaps["esDefault"];
	}

	#endregion
	
	/// <summary>
	/// This line must stay above meta and mapDelegates, and those fields must keep no initializers.
	/// Static initializers run in text order, so a later one would overwrite what
	/// RegisterDelegateesDefault set.
	/// </summary>
	static private int _esDefault = RegisterDelegateesDefault();
	static private ReportFilterPacketTemplateMetadata meta;
	static protected Dictionary<string, MapToMeta> mapDelegates;

    #region Public Properly Mappings
    

    #endregion	
}
#endregion

}
