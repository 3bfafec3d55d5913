/*
 * Describes the ReportFilterApprovalProcess table to EntitySpaces: three Guid columns with Id as
 * the primary key, and a provider map that names the table and its insert, update, delete and load
 * stored procedures. A static field initializer runs RegisterDelegateesDefault when the type is
 * initialized. That creates the one shared instance that Meta() returns and registers its
 * esDefault builder under the key "esDefault". GetProviderMetadata looks up a delegate by map name
 * and calls it, and esDefault builds the map once and returns the cached copy after that.
 */
#region

using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterApprovalProcessMetadata : esMetadata, IMetadata
	{
		
		/// <summary>
		/// Maps a map name to its builder delegate and is filled under the type lock; an
		/// unregistered name passed to GetProviderMetadata makes the dictionary indexer throw
		/// KeyNotFoundException.
		/// </summary>
		protected static System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;
		private static ReportFilterApprovalProcessMetadata meta;
		
		/// <summary>
		/// Reading the static field triggers type initialization first, so the instance built by
		/// RegisterDelegateesDefault is in place before this returns.
		/// </summary>
		public static ReportFilterApprovalProcessMetadata Meta()
		{
			return meta;
		}
		
		/// <summary>
		/// Protected, so instances come from RegisterDelegateesDefault; ordinals 0, 1 and 2 give
		/// column positions, and only Id is in the key and carries the database default newid(),
		/// which generates a Guid on insert.
		/// </summary>
		protected ReportFilterApprovalProcessMetadata()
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

			c = new esColumnMetadata(ColumnNames.ApprovalProcessId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.ApprovalProcessId;
			c.NumericPrecision = 0;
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
			public const string ApprovalProcessId = "ApprovalProcessId";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string ReportTemplateId = "ReportTemplateId";
			public const string ApprovalProcessId = "ApprovalProcessId";
		}
		#endregion		

		#region Properties	

        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            // The null test only covers a null delegate stored under a known key, because a
            // missing key already throws on this line.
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
			// The lock keeps two threads from lazily creating mapDelegates or meta at the same
			// time; Add below would throw if "esDefault" were registered twice.
			lock (typeof(ReportFilterApprovalProcessMetadata))
			{
				if(ReportFilterApprovalProcessMetadata.mapDelegates == null)
				{
					ReportFilterApprovalProcessMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, MapToMeta>();
				}

				if(ReportFilterApprovalProcessMetadata.meta == null)
				{
					ReportFilterApprovalProcessMetadata.meta = new ReportFilterApprovalProcessMetadata();
				}

				// The delegate is bound to the shared meta instance, so every lookup fills and
				// reads that instance's map, and invoking it here builds the map eagerly.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}		
		
		/// <summary>
		/// The check uses mapName but the store and return use "esDefault"; since "esDefault" is
		/// the only registered key, both refer to the same entry.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
        {
            if(!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata base_table = new esProviderSpecificMetadata();


				// Pairs each column with its SQL Server type and CLR type, one entry per column
				// declared in the constructor.
				base_table.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				base_table.AddTypeMap("ReportTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				base_table.AddTypeMap("ApprovalProcessId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				
				
				
				base_table.Source = "ReportFilterApprovalProcess";
				base_table.Destination = "ReportFilterApprovalProcess";
				
				base_table.spInsert = "proc_ReportFilterApprovalProcessInsert";	
				base_table.spUpdate = "proc_ReportFilterApprovalProcessUpdate";		
				base_table.spDelete = "proc_ReportFilterApprovalProcessDelete";
				base_table.spLoadAll = "proc_ReportFilterApprovalProcessLoadAll";
				base_table.spLoadByPrimaryKey = "proc_ReportFilterApprovalProcessLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = base_table;
			}
			return _providerMetadataMaps["esDefault"];
		}		
		
		/// <summary>
		/// The returned 0 is not read here; the initializer exists so that registration runs when
		/// the type initializes.
		/// </summary>
		static private int _esDefault = ReportFilterApprovalProcessMetadata.RegisterDelegateesDefault();

	}
}
