/*
 * Describes the ReportFilterApprovalProcessTimeframe table to EntitySpaces: a Guid primary key Id,
 * a Guid ReportTemplateId and a string ApprovalProcessTimeframeKey, plus a provider map with the
 * table name and its stored procedure names. The static field initializer runs
 * RegisterDelegateesDefault during type initialization. That creates the single shared instance
 * returned by Meta() and registers and invokes its esDefault builder under "esDefault".
 * GetProviderMetadata finds the delegate by map name and calls it, and esDefault builds the map
 * once and then serves it from _providerMetadataMaps.
 */
#region

using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterApprovalProcessTimeframeMetadata : esMetadata, IMetadata
	{
		
		/// <summary>
		/// Holds the builder delegate for each map name; an unknown name passed to
		/// GetProviderMetadata throws KeyNotFoundException from the indexer.
		/// </summary>
		protected static System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;
		private static ReportFilterApprovalProcessTimeframeMetadata meta;
		
		/// <summary>
		/// The static field read triggers type initialization, so the instance created by
		/// RegisterDelegateesDefault exists by the time this returns.
		/// </summary>
		public static ReportFilterApprovalProcessTimeframeMetadata Meta()
		{
			return meta;
		}
		
		/// <summary>
		/// Protected so that RegisterDelegateesDefault supplies the only instance; ordinals 0 to 2
		/// fix column positions, and Id is the sole key column, defaulting in the database to
		/// newid().
		/// </summary>
		protected ReportFilterApprovalProcessTimeframeMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			c = new esColumnMetadata(ColumnNames.ReportTemplateId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.ReportTemplateId;
			c.NumericPrecision = 0;
			_columns.Add(c);

			// ApprovalProcessTimeframeKey is a string column capped at 50 characters that also has
			// a database-side default recorded.
			c = new esColumnMetadata(ColumnNames.ApprovalProcessTimeframeKey, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.ApprovalProcessTimeframeKey;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

		}

		public System.Guid DataID
		{
			get { return _dataID; }
		}

		public bool MultiProviderMode
		{
			get
			{
				return false;
			}
		}

		public esColumnMetadataCollection Columns
		{
			get
			{
				return _columns;
			}
		}

		#region ColumnNames
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string ReportTemplateId = "ReportTemplateId";
			public const string ApprovalProcessTimeframeKey = "ApprovalProcessTimeframeKey";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string ReportTemplateId = "ReportTemplateId";
			public const string ApprovalProcessTimeframeKey = "ApprovalProcessTimeframeKey";
		}
		#endregion		

		#region Properties	

        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            // A missing map name throws on this line, so the null test below applies only to a
            // null delegate stored under an existing key.
            MapToMeta mapMethod = mapDelegates[mapName];

            return (mapMethod != null) ? mapMethod(mapName) : null;
        }

		public bool ReadOnly
		{
			get { return false; }
		}
		#endregion
		
		
		private static int RegisterDelegateesDefault()
		{
			// The type lock stops concurrent lazy creation of mapDelegates and meta; a second Add
			// of "esDefault" would throw ArgumentException.
			lock (typeof(ReportFilterApprovalProcessTimeframeMetadata))
			{
				if(ReportFilterApprovalProcessTimeframeMetadata.mapDelegates == null)
				{
					ReportFilterApprovalProcessTimeframeMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, MapToMeta>();
				}

				if(ReportFilterApprovalProcessTimeframeMetadata.meta == null)
				{
					ReportFilterApprovalProcessTimeframeMetadata.meta = new ReportFilterApprovalProcessTimeframeMetadata();
				}

				// Binding to the shared meta means each lookup fills and reads that one instance's
				// map; the immediate call builds it before any query needs it.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}		
		
		/// <summary>
		/// The cache test uses mapName while the store and read use "esDefault"; as "esDefault" is
		/// the only registered key, they name the same entry.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
        {
            if(!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata base_table = new esProviderSpecificMetadata();


				// Maps each column to its SQL Server type (uniqueidentifier or nvarchar) and
				// matching CLR type, in the same order as the constructor.
				base_table.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				base_table.AddTypeMap("ReportTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				base_table.AddTypeMap("ApprovalProcessTimeframeKey", new esTypeMap("nvarchar", "System.String"));			
				
				
				
				base_table.Source = "ReportFilterApprovalProcessTimeframe";
				base_table.Destination = "ReportFilterApprovalProcessTimeframe";
				
				base_table.spInsert = "proc_ReportFilterApprovalProcessTimeframeInsert";	
				base_table.spUpdate = "proc_ReportFilterApprovalProcessTimeframeUpdate";		
				base_table.spDelete = "proc_ReportFilterApprovalProcessTimeframeDelete";
				base_table.spLoadAll = "proc_ReportFilterApprovalProcessTimeframeLoadAll";
				base_table.spLoadByPrimaryKey = "proc_ReportFilterApprovalProcessTimeframeLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = base_table;
			}
			return _providerMetadataMaps["esDefault"];
		}		
		
		/// <summary>
		/// The 0 it receives is never read; assigning it forces registration when the type
		/// initializes.
		/// </summary>
		static private int _esDefault = ReportFilterApprovalProcessTimeframeMetadata.RegisterDelegateesDefault();

	}
}
