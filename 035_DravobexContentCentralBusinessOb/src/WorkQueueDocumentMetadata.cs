/*
 * Describes the WorkQueueDocument table to EntitySpaces. The constructor lists twelve columns with
 * ordinals, CLR types, lengths, nullability and database defaults. esDefault produces the SQL
 * Server type map, the table name and the stored procedure names for the single "esDefault" map.
 * The static constructor calls RegisterDelegateesDefault, which creates the one shared instance,
 * registers esDefault as a delegate and invokes it once so the map is cached. It then gives the
 * column collection to MultiValueStorageMetadata.Widen for PacketTemplateKeyFieldValue. Meta(),
 * Columns and GetProviderMetadata all depend on that setup having completed.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkQueueDocumentMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
			
		/// <summary>
		/// Protected, so code outside the hierarchy gets the instance through Meta(). Ordinals 0 to
		/// 11 come from the order of the Add calls below, and they match the order of the
		/// ColumnNames constants.
		/// </summary>
		protected WorkQueueDocumentMetadata()
		{
			_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;
			
			// Id is the only primary key column; newid() as its default lets the database generate
			// the Guid.
			c = new esColumnMetadata(WorkQueueDocumentMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			
			// DocumentId is a required Guid: IsNullable is not set and there is no default.
			c = new esColumnMetadata(WorkQueueDocumentMetadata.ColumnNames.DocumentId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.DocumentId;
			c.NumericPrecision = 0;
			_columns.Add(c);			
			
			// Type holds up to 50 characters, is not marked nullable and has a database default.
			c = new esColumnMetadata(WorkQueueDocumentMetadata.ColumnNames.Type, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Type;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);			
			
			// UserId and GroupId are both nullable Guids, so a row may carry either, both or
			// neither.
			c = new esColumnMetadata(WorkQueueDocumentMetadata.ColumnNames.UserId, 3, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.UserId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);			
			
			c = new esColumnMetadata(WorkQueueDocumentMetadata.ColumnNames.GroupId, 4, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.GroupId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);			
			
			// CreatedUtc is filled by getutcdate() when an insert leaves it out.
			c = new esColumnMetadata(WorkQueueDocumentMetadata.ColumnNames.CreatedUtc, 5, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);			
			
			// Shared maps to SQL bit and defaults to 0, which reads back as false.
			c = new esColumnMetadata(WorkQueueDocumentMetadata.ColumnNames.Shared, 6, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.Shared;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);			
			
			// ExpirationMultiplier and ExpirationIntervalInMinutes are ints with precision 10 and
			// a default of 0. ExpirationInterval between them is a 50-character string.
			c = new esColumnMetadata(WorkQueueDocumentMetadata.ColumnNames.ExpirationMultiplier, 7, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.ExpirationMultiplier;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);			
			
			c = new esColumnMetadata(WorkQueueDocumentMetadata.ColumnNames.ExpirationInterval, 8, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.ExpirationInterval;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);			
			
			c = new esColumnMetadata(WorkQueueDocumentMetadata.ColumnNames.ExpirationIntervalInMinutes, 9, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.ExpirationIntervalInMinutes;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);			
			
			// PacketTemplateId and PacketTemplateKeyFieldValue are both nullable, and the key
			// field value allows 256 characters.
			c = new esColumnMetadata(WorkQueueDocumentMetadata.ColumnNames.PacketTemplateId, 10, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.PacketTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);			
			
			c = new esColumnMetadata(WorkQueueDocumentMetadata.ColumnNames.PacketTemplateKeyFieldValue, 11, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.PacketTemplateKeyFieldValue;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);			
		}
		#endregion
		
		/// <summary>
		/// Returns the shared instance assigned during type initialization.
		/// </summary>
		static public WorkQueueDocumentMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Fixed at false; only the "esDefault" map is registered.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		/// <summary>
		/// This is the constructor's collection, the same object the static constructor hands to
		/// MultiValueStorageMetadata.Widen.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

		#region ColumnNames
		public class ColumnNames
		{ 
            public const string Id = "Id";
            public const string DocumentId = "DocumentId";
            public const string Type = "Type";
            public const string UserId = "UserId";
            public const string GroupId = "GroupId";
            public const string CreatedUtc = "CreatedUtc";
            public const string Shared = "Shared";
            public const string ExpirationMultiplier = "ExpirationMultiplier";
            public const string ExpirationInterval = "ExpirationInterval";
            public const string ExpirationIntervalInMinutes = "ExpirationIntervalInMinutes";
            public const string PacketTemplateId = "PacketTemplateId";
            public const string PacketTemplateKeyFieldValue = "PacketTemplateKeyFieldValue";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
            public const string Id = "Id";
            public const string DocumentId = "DocumentId";
            public const string Type = "Type";
            public const string UserId = "UserId";
            public const string GroupId = "GroupId";
            public const string CreatedUtc = "CreatedUtc";
            public const string Shared = "Shared";
            public const string ExpirationMultiplier = "ExpirationMultiplier";
            public const string ExpirationInterval = "ExpirationInterval";
            public const string ExpirationIntervalInMinutes = "ExpirationIntervalInMinutes";
            public const string PacketTemplateId = "PacketTemplateId";
            public const string PacketTemplateKeyFieldValue = "PacketTemplateKeyFieldValue";
		}
		#endregion	


		/// <summary>
		/// Looks up and calls the delegate for mapName. A name that was never added makes the
		/// Dictionary indexer throw KeyNotFoundException, so null comes back only if a null
		/// delegate was stored.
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
		/// Runs inside a lock on the type object. It creates the delegate table and the instance if
		/// they are missing, then adds esDefault under "esDefault". A repeat call would throw,
		/// because Dictionary.Add rejects a key that is already present.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(WorkQueueDocumentMetadata))
			{
				if(WorkQueueDocumentMetadata.mapDelegates == null)
				{
					WorkQueueDocumentMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(WorkQueueDocumentMetadata.meta == null)
				{
					WorkQueueDocumentMetadata.meta = new WorkQueueDocumentMetadata();
				}	
				
				// The delegate is bound to the shared instance, so its _providerMetadataMaps holds
				// the cached map.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Invoked once here so the map exists before the first GetProviderMetadata call.
				mapMethod("esDefault");
			}
			// Returns 0 only so the call can be assigned to _esDefault.
			return 0;
		}	
		
		/// <summary>
		/// The first call builds the map and stores it under "esDefault", and every later call
		/// returns that stored object. The test uses mapName while the store and the read use the
		/// literal "esDefault"; the two line up for the one registered name.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// This local meta shadows the static meta field within the block.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				// Each entry pairs a column with a SQL Server type and a CLR type; for example,
				// Shared maps to bit and System.Boolean.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("GroupId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("Shared", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("ExpirationMultiplier", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("ExpirationInterval", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ExpirationIntervalInMinutes", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("PacketTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("PacketTemplateKeyFieldValue", new esTypeMap("nvarchar", "System.String"));
				
			
				// Reads and writes both target the WorkQueueDocument table.
				meta.Source = "WorkQueueDocument";
				meta.Destination = "WorkQueueDocument";
				
				// Stored procedures used for insert, update, delete, load-all and
				// load-by-primary-key.
				meta.spInsert = "proc_WorkQueueDocumentInsert";				
				meta.spUpdate = "proc_WorkQueueDocumentUpdate";		
				meta.spDelete = "proc_WorkQueueDocumentDelete";
				meta.spLoadAll = "proc_WorkQueueDocumentLoadAll";
				meta.spLoadByPrimaryKey = "proc_WorkQueueDocumentLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		static private WorkQueueDocumentMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		static private int _esDefault;
		
		/// <summary>
		/// RegisterDelegateesDefault must run before Widen, since it assigns meta. With the order
		/// reversed, meta.Columns would throw NullReferenceException and type initialization would
		/// fail.
		/// </summary>
		static WorkQueueDocumentMetadata()
		{
            _esDefault = RegisterDelegateesDefault();
							MultiValueStorageMetadata.Widen(WorkQueueDocumentMetadata.meta.Columns, "PacketTemplateKeyFieldValue");

					
		}
	}	
}
