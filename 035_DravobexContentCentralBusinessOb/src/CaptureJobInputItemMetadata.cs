/*
===============================================================================
This object is the "intellegence" behind the entities.
===============================================================================
*/
using System;
using DbEntity = EntitySpaces.Core.esDataProvider;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Describes the CaptureJobInputItem table to the EntitySpaces framework: sixteen columns with
	/// their .NET types, key, nullability, lengths and database default expressions. The static
	/// field initializer at the bottom builds the one shared instance and registers the "esDefault"
	/// mapping delegate. It also runs that delegate once, so the SQL type map, table name and
	/// stored procedure names are cached before the first request. Code that needs this description
	/// calls Meta() for the instance and GetProviderMetadata for the provider map.
	/// </summary>
	[Serializable]
	public class CaptureJobInputItemMetadata : esMetadata, IMetadata
	{		
		#region SCHEMA METADATA
		/// <summary>
		/// Protected, so the one instance comes from RegisterDelegateesDefault; each column's
		/// ordinal matches its place in the list, 0 through 15, and Default holds the SQL default
		/// expression as text.
		/// </summary>
		protected CaptureJobInputItemMetadata()
		{
		
			#region Data Columns	

			_columns = new esColumnMetadataCollection();

			esColumnMetadata c;

			// Id is the single primary key column; its default (newid()) has the database generate
			// a Guid when none is given.
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			this._columns.Add(c);			

			// CaptureJobId has no default and is not marked nullable, so every row needs a value
			// from the caller.
			c = new esColumnMetadata(ColumnNames.CaptureJobId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.CaptureJobId;
			c.NumericPrecision = 0;
			this._columns.Add(c);			

			// Name holds at most 260 characters and defaults to an empty string.
			c = new esColumnMetadata(ColumnNames.Name, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Name;
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			this._columns.Add(c);			

			// Precision 19 is the number of decimal digits a bigint can hold; the column defaults
			// to 0.
			c = new esColumnMetadata(ColumnNames.LastWriteTimeUtcTicks, 3, typeof(System.Int64), esSystemType.Int64);
			c.PropertyName = PropertyNames.LastWriteTimeUtcTicks;
			c.NumericPrecision = 19;
			c.HasDefault = true;
			c.Default = @"((0))";
			this._columns.Add(c);			

			// Like Id, ItemGroup defaults to a new newid() Guid, so rows inserted without a group
			// each get a distinct value.
			c = new esColumnMetadata(ColumnNames.ItemGroup, 4, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.ItemGroup;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			this._columns.Add(c);			

			// ItemOrder is auto-increment with no default, so its value is produced by the
			// database on insert.
			c = new esColumnMetadata(ColumnNames.ItemOrder, 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.ItemOrder;
			c.IsAutoIncrement = true;
			c.NumericPrecision = 10;
			this._columns.Add(c);			

			// This flag and the next three bit columns are not nullable and default to 0, which
			// maps to false.
			c = new esColumnMetadata(ColumnNames.LastItemInGroup, 6, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.LastItemInGroup;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			this._columns.Add(c);			

			c = new esColumnMetadata(ColumnNames.QueuedForSplit, 7, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.QueuedForSplit;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			this._columns.Add(c);			

			c = new esColumnMetadata(ColumnNames.SinglePageSplitComplete, 8, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.SinglePageSplitComplete;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			this._columns.Add(c);			

			c = new esColumnMetadata(ColumnNames.NoQCardMessageSent, 9, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.NoQCardMessageSent;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			this._columns.Add(c);			

			// QCardId is nullable and has no default, so an unset card id stays null rather than
			// becoming 0.
			c = new esColumnMetadata(ColumnNames.QCardId, 10, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.QCardId;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			this._columns.Add(c);			

			// 1073741823 is 2^30 − 1; the column defaults to an empty string.
			c = new esColumnMetadata(ColumnNames.EmailCaptureFieldsXml, 11, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.EmailCaptureFieldsXml;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			this._columns.Add(c);			

			// DirectScanLastPage is a non-nullable flag defaulting to 0, like the earlier flags.
			c = new esColumnMetadata(ColumnNames.DirectScanLastPage, 12, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.DirectScanLastPage;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			this._columns.Add(c);			

			// Priority is nullable with no default, the same shape as QCardId.
			c = new esColumnMetadata(ColumnNames.Priority, 13, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.Priority;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			this._columns.Add(c);			

			// This flag and DisableXmlWorkflowProcessing are nullable with no default, so unlike
			// the flags above they can be null as well as true or false.
			c = new esColumnMetadata(ColumnNames.DisableXmlOdbcLookup, 14, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.DisableXmlOdbcLookup;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);			

			c = new esColumnMetadata(ColumnNames.DisableXmlWorkflowProcessing, 15, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.DisableXmlWorkflowProcessing;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);			
		
			#endregion
			
		}            
		#endregion

		/// <summary>
		/// Reading meta here runs the static initializer first, so the instance is always set by
		/// then.
		/// </summary>
		static public CaptureJobInputItemMetadata Meta()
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

		/// <summary>
		/// Only "esDefault" is registered, and its delegate builds the provider map or returns the
		/// cached one.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			esMetadata.MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		#region Column Properties
			
		public class ColumnNames
        {
            public const string Id = "Id";
            public const string CaptureJobId = "CaptureJobId";
            public const string Name = "Name";
            public const string LastWriteTimeUtcTicks = "LastWriteTimeUtcTicks";
            public const string ItemGroup = "ItemGroup";
            public const string ItemOrder = "ItemOrder";
            public const string LastItemInGroup = "LastItemInGroup";
            public const string QueuedForSplit = "QueuedForSplit";
            public const string SinglePageSplitComplete = "SinglePageSplitComplete";
            public const string NoQCardMessageSent = "NoQCardMessageSent";
            public const string QCardId = "QCardId";
            public const string EmailCaptureFieldsXml = "EmailCaptureFieldsXml";
            public const string DirectScanLastPage = "DirectScanLastPage";
            public const string Priority = "Priority";
            public const string DisableXmlOdbcLookup = "DisableXmlOdbcLookup";
            public const string DisableXmlWorkflowProcessing = "DisableXmlWorkflowProcessing";
        }
		
		public class PropertyNames
        {
            public const string Id = "Id";
            public const string CaptureJobId = "CaptureJobId";
            public const string Name = "Name";
            public const string LastWriteTimeUtcTicks = "LastWriteTimeUtcTicks";
            public const string ItemGroup = "ItemGroup";
            public const string ItemOrder = "ItemOrder";
            public const string LastItemInGroup = "LastItemInGroup";
            public const string QueuedForSplit = "QueuedForSplit";
            public const string SinglePageSplitComplete = "SinglePageSplitComplete";
            public const string NoQCardMessageSent = "NoQCardMessageSent";
            public const string QCardId = "QCardId";
            public const string EmailCaptureFieldsXml = "EmailCaptureFieldsXml";
            public const string DirectScanLastPage = "DirectScanLastPage";
            public const string Priority = "Priority";
            public const string DisableXmlOdbcLookup = "DisableXmlOdbcLookup";
            public const string DisableXmlWorkflowProcessing = "DisableXmlWorkflowProcessing";
        }
		#endregion	

		#region Map To Property Enum
		/// <summary>
		/// Runs once, from the _esDefault initializer; the null checks keep any existing dictionary
		/// or instance, and a second run would try to add a duplicate "esDefault" key, which
		/// Dictionary.Add rejects.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(CaptureJobInputItemMetadata))
			{
				if(CaptureJobInputItemMetadata.mapDelegates == null)
				{
					CaptureJobInputItemMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (CaptureJobInputItemMetadata.meta == null)
				{
					CaptureJobInputItemMetadata.meta = new CaptureJobInputItemMetadata();
				}
                
                esMetadata.MapToMeta mapMethod = new esMetadata.MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                // Calling the delegate here builds and caches the provider map before any caller
                // asks for it.
                mapMethod("esDefault");
				
			}
			return 0;
		}	
	
		/// <summary>
		/// On first call maps every column to its SQL Server type, for example Guid to
		/// uniqueidentifier, Int64 to bigint and Boolean to bit. It also sets the table and
		/// procedure names and stores the result under "esDefault"; later calls return that cached
		/// entry.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
		    if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata  meta = new esProviderSpecificMetadata();
                // One entry per column, with the same names as ColumnNames; a column missing here
                // would have no SQL type in this map.
                meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("CaptureJobId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("LastWriteTimeUtcTicks", new esTypeMap("bigint", "System.Int64"));
                meta.AddTypeMap("ItemGroup", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));
                meta.AddTypeMap("LastItemInGroup", new esTypeMap("bit", "System.Boolean"));
                meta.AddTypeMap("QueuedForSplit", new esTypeMap("bit", "System.Boolean"));
                meta.AddTypeMap("SinglePageSplitComplete", new esTypeMap("bit", "System.Boolean"));
                meta.AddTypeMap("NoQCardMessageSent", new esTypeMap("bit", "System.Boolean"));
                meta.AddTypeMap("QCardId", new esTypeMap("int", "System.Int32"));
                meta.AddTypeMap("EmailCaptureFieldsXml", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("DirectScanLastPage", new esTypeMap("bit", "System.Boolean"));
                meta.AddTypeMap("Priority", new esTypeMap("int", "System.Int32"));
                meta.AddTypeMap("DisableXmlOdbcLookup", new esTypeMap("bit", "System.Boolean"));
                meta.AddTypeMap("DisableXmlWorkflowProcessing", new esTypeMap("bit", "System.Boolean"));			
				
				
				
				meta.Source = "CaptureJobInputItem";
				meta.Destination = "CaptureJobInputItem";
				
				meta.spInsert = "proc_CaptureJobInputItemInsert";				
				meta.spUpdate = "proc_CaptureJobInputItemUpdate";		
				meta.spDelete = "proc_CaptureJobInputItemDelete";
				meta.spLoadAll = "proc_CaptureJobInputItemLoadAll";
				meta.spLoadByPrimaryKey = "proc_CaptureJobInputItemLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion
		
		static private CaptureJobInputItemMetadata meta;
		static protected System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		/// <summary>
		/// Declared after meta and mapDelegates; running the registration here fills both of them,
		/// and the int it stores is always 0.
		/// </summary>
		static private int _esDefault = CaptureJobInputItemMetadata.RegisterDelegateesDefault();
	}
}
