/*
 * Describes the DocTypeRetentionPolicy table to EntitySpaces: eight columns with their CLR types,
 * SQL default expressions and the DocTypeId primary key, plus one provider map naming the SQL
 * types, the table and its stored procedures. A single shared instance is built during type
 * initialization, when the _esDefault field initializer runs RegisterDelegateesDefault. That
 * method creates the instance, registers Map_esDefault under "esDefault" and calls it once, so the
 * map is cached before first use. Meta() hands the shared instance to the query and entity
 * classes, and GetProviderMetadata resolves a map name through the registered delegates.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeRetentionPolicyMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
	
		/// <summary>
		/// Protected so that instances come only from RegisterDelegateesDefault. Columns get
		/// ordinals 0 to 7 in the order they are added, and every column except DocTypeId carries a
		/// SQL default expression, stored as text.
		/// </summary>
		protected DocTypeRetentionPolicyMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(DocTypeRetentionPolicyMetadata.ColumnNames.Enabled, 0, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeRetentionPolicyMetadata.PropertyNames.Enabled;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeRetentionPolicyMetadata.ColumnNames.PeriodBase, 1, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = DocTypeRetentionPolicyMetadata.PropertyNames.PeriodBase;
			// Precision 8 with scale 4 leaves four digits before the point and four after, so the
			// largest value is 9999.9999.
			c.NumericPrecision = 8;
			c.NumericScale = 4;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeRetentionPolicyMetadata.ColumnNames.PeriodMultiplier, 2, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeRetentionPolicyMetadata.PropertyNames.PeriodMultiplier;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeRetentionPolicyMetadata.ColumnNames.PeriodDescription, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeRetentionPolicyMetadata.PropertyNames.PeriodDescription;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeRetentionPolicyMetadata.ColumnNames.ProcessInterval, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeRetentionPolicyMetadata.PropertyNames.ProcessInterval;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeRetentionPolicyMetadata.ColumnNames.ProcessStartDay, 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeRetentionPolicyMetadata.PropertyNames.ProcessStartDay;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeRetentionPolicyMetadata.ColumnNames.ProcessStartHour, 6, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeRetentionPolicyMetadata.PropertyNames.ProcessStartHour;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			// DocTypeId is the only key column and the only one without a default, so nothing
			// fills it for a new row.
			c = new esColumnMetadata(DocTypeRetentionPolicyMetadata.ColumnNames.DocTypeId, 7, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeRetentionPolicyMetadata.PropertyNames.DocTypeId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
		}		
		#endregion
		
		/// <summary>
		/// Returns the shared instance that type initialization created through
		/// RegisterDelegateesDefault.
		/// </summary>
		static public DocTypeRetentionPolicyMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return _dataID; }
		}	
	
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return _columns; }
		}
		
		#region ColumnNames
		/// <summary>
		/// Database column names, used by the column metadata above and by the query items.
		/// PropertyNames below holds the entity-side names; the two sets have identical text.
		/// </summary>
		public class ColumnNames
		{ 
            public const string Enabled = "Enabled";
            public const string PeriodBase = "PeriodBase";
            public const string PeriodMultiplier = "PeriodMultiplier";
            public const string PeriodDescription = "PeriodDescription";
            public const string ProcessInterval = "ProcessInterval";
            public const string ProcessStartDay = "ProcessStartDay";
            public const string ProcessStartHour = "ProcessStartHour";
            public const string DocTypeId = "DocTypeId";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
            public const string Enabled = "Enabled";
            public const string PeriodBase = "PeriodBase";
            public const string PeriodMultiplier = "PeriodMultiplier";
            public const string PeriodDescription = "PeriodDescription";
            public const string ProcessInterval = "ProcessInterval";
            public const string ProcessStartDay = "ProcessStartDay";
            public const string ProcessStartHour = "ProcessStartHour";
            public const string DocTypeId = "DocTypeId";
		}
		#endregion	
		
		/// <summary>
		/// Runs the delegate registered for mapName, which returns the cached map after the first
		/// call. A name that was never registered makes the Dictionary indexer throw
		/// KeyNotFoundException before the null check is reached.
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
		
		/// <summary>
		/// Defines the BusinessObjects.DocTypeRetentionPolicy data structure.
		/// </summary>
		private esProviderSpecificMetadata Map_esDefault(string mapName)
		{
            // Returns the cached map if present; the first call, made during registration, falls
            // through and builds it.
            if (_providerMetadataMaps.ContainsKey(mapName))
                return _providerMetadataMaps[mapName];

			esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

            // Each entry pairs a property with its SQL type name and CLR type name, for example
            // PeriodBase with decimal and System.Decimal.
            meta.AddTypeMap("Enabled", new esTypeMap("bit", typeof(System.Boolean).ToString()));
            meta.AddTypeMap("PeriodBase", new esTypeMap("decimal", typeof(System.Decimal).ToString()));
            meta.AddTypeMap("PeriodMultiplier", new esTypeMap("int", typeof(System.Int32).ToString()));
            meta.AddTypeMap("PeriodDescription", new esTypeMap("nvarchar", typeof(System.String).ToString()));
            meta.AddTypeMap("ProcessInterval", new esTypeMap("nvarchar", typeof(System.String).ToString()));
            meta.AddTypeMap("ProcessStartDay", new esTypeMap("int", typeof(System.Int32).ToString()));
            meta.AddTypeMap("ProcessStartHour", new esTypeMap("int", typeof(System.Int32).ToString()));
            meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", typeof(System.Guid).ToString()));			
			
			
			meta.Source = "DocTypeRetentionPolicy";
			meta.Destination = "DocTypeRetentionPolicy";
			
			meta.spInsert = "proc_DocTypeRetentionPolicyInsert";				
			meta.spUpdate = "proc_DocTypeRetentionPolicyUpdate";		
			meta.spDelete = "proc_DocTypeRetentionPolicyDelete";
			meta.spLoadAll = "proc_DocTypeRetentionPolicyLoadAll";
			meta.spLoadByPrimaryKey = "proc_DocTypeRetentionPolicyLoadByPrimaryKey";
				
			// The map is cached under the fixed key "esDefault", so the ContainsKey check above
			// succeeds only when mapName is "esDefault".
			this._providerMetadataMaps["esDefault"] = meta;
			
			return meta;
		}
			
		#endregion
		
		#region MultiProviderMapResolver
		
		/// <summary>
		/// Called from the _esDefault field initializer during static initialization. It creates
		/// the dictionary and the shared instance if they are missing, registers the esDefault
		/// delegate, then invokes it so the provider map is built at once. A second call would
		/// throw ArgumentException, because Dictionary.Add rejects a duplicate "esDefault" key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypeRetentionPolicyMetadata))
			{				
                if(DocTypeRetentionPolicyMetadata.mapDelegates == null)
                {
                    DocTypeRetentionPolicyMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
                
                if (DocTypeRetentionPolicyMetadata.meta == null)
                {
                    DocTypeRetentionPolicyMetadata.meta = new DocTypeRetentionPolicyMetadata();
                }
				
				MapToMeta mapMethod = new MapToMeta(meta.Map_esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");		
			}

			return 0;
		}
		
		#endregion
		
		#region Static Private Methods
				
		/// <summary>
		/// These two have no initializer, so they stay null until RegisterDelegateesDefault fills
		/// them. An initializer on either one would run in textual order, after _esDefault, and
		/// overwrite that work.
		/// </summary>
		static private DocTypeRetentionPolicyMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// This initializer is what makes RegisterDelegateesDefault run when the type is first
		/// initialized.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();		
		#endregion
	}
}
