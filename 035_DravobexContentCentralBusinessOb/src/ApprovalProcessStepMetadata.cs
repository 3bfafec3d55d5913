/*
 * Describes the ApprovalProcessStep table to EntitySpaces. The constructor builds the column list
 * with ordinals, CLR types, lengths, nullability and database defaults. esDefault builds the SQL
 * Server type map, the table name and the stored procedure names for the one "esDefault" provider
 * map. The static constructor creates the single shared instance through
 * RegisterDelegateesDefault, which registers esDefault as the map delegate and runs it once so the
 * map is cached. It then passes the finished Columns to MultiValueStorageMetadata.Widen for
 * PacketTemplateKeyFieldValue. Meta() and GetProviderMetadata both rely on that static setup
 * having run.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Marked Serializable so the metadata object can go through the .NET serializers.
	/// </summary>
	[Serializable]
	public class ApprovalProcessStepMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
			
		/// <summary>
		/// Protected, so other code reaches the instance through Meta(), and
		/// RegisterDelegateesDefault creates the one instance. Each column's ordinal is the second
		/// constructor argument, running 0 to 15 in the order added here. That order, not the order
		/// of the ColumnNames constants, sets a column's position.
		/// </summary>
		protected ApprovalProcessStepMetadata()
		{
			_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;
			
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			// Id is the only column marked as part of the primary key. Its database default
			// newid() lets SQL Server supply the Guid when none is sent.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			
			// Apart from Id, DocumentId, ApprovalProcessId and ApprovalProcessMemberId are the
			// only Guid columns that never set IsNullable. UserId, PacketTemplateId,
			// AssigningUserId and ApprovalSignatureTargetDocumentId are all marked nullable.
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.DocumentId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.DocumentId;
			c.NumericPrecision = 0;
			_columns.Add(c);			
			
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.ApprovalProcessId;
			c.NumericPrecision = 0;
			_columns.Add(c);			
			
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessMemberId, 3, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.ApprovalProcessMemberId;
			c.NumericPrecision = 0;
			_columns.Add(c);			
			
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.Note, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Note;
			// Note, CurrentNote and PacketTemplateKeyFieldValue allow 256 characters, while
			// AssigningUserName allows 50 and ActingUserName allows 60.
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);			
			
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.CurrentNote, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.CurrentNote;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);			
			
			// CreatedUtc defaults to getutcdate() in the database, so a row inserted without it
			// gets the server's current UTC time.
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.CreatedUtc, 6, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);			
			
			// A NumericPrecision of 10 matches a 32-bit int, whose largest value, 2147483647, has
			// 10 digits. The ((5)) default makes the database store 5 when no Priority is
			// supplied.
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.Priority, 7, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.Priority;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((5))";
			_columns.Add(c);			
			
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.UserId, 8, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.UserId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);			
			
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.PacketTemplateId, 9, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.PacketTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);			
			
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.PacketTemplateKeyFieldValue, 10, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.PacketTemplateKeyFieldValue;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);			
			
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.AssigningUserId, 11, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.AssigningUserId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);			
			
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.AssigningUserName, 12, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.AssigningUserName;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);			
			
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.ActingUserName, 13, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.ActingUserName;
			c.CharacterMaxLength = 60;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);			
			
			// Direction is not marked nullable but has a database default, so an INSERT may leave
			// it out.
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.Direction, 14, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Direction;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);			
			
			// This column gets ordinal 15, the last one, even though its ColumnNames constant is
			// listed before AssigningUserName.
			c = new esColumnMetadata(ApprovalProcessStepMetadata.ColumnNames.ApprovalSignatureTargetDocumentId, 15, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.ApprovalSignatureTargetDocumentId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);			
		}
		#endregion
		
		/// <summary>
		/// Returns the shared instance assigned in RegisterDelegateesDefault. The static
		/// constructor has finished before this first runs, so the field is already set.
		/// </summary>
		static public ApprovalProcessStepMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Fixed at false; "esDefault" is the only provider map registered.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		/// <summary>
		/// This is the collection built in the constructor, the same one the static constructor
		/// hands to MultiValueStorageMetadata.Widen.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

		#region ColumnNames
		/// <summary>
		/// One constant per column added in the constructor, used as the first esColumnMetadata
		/// argument.
		/// </summary>
		public class ColumnNames
		{ 
            public const string Id = "Id";
            public const string DocumentId = "DocumentId";
            public const string ApprovalProcessId = "ApprovalProcessId";
            public const string ApprovalProcessMemberId = "ApprovalProcessMemberId";
            public const string Note = "Note";
            public const string CurrentNote = "CurrentNote";
            public const string CreatedUtc = "CreatedUtc";
            public const string Priority = "Priority";
            public const string UserId = "UserId";
            public const string PacketTemplateId = "PacketTemplateId";
            public const string PacketTemplateKeyFieldValue = "PacketTemplateKeyFieldValue";
            public const string AssigningUserId = "AssigningUserId";
            public const string ApprovalSignatureTargetDocumentId = "ApprovalSignatureTargetDocumentId";
            public const string AssigningUserName = "AssigningUserName";
            public const string ActingUserName = "ActingUserName";
            public const string Direction = "Direction";
		}
		#endregion	
	
		#region PropertyNames
		/// <summary>
		/// Each column's PropertyName is taken from here, and for every column the value equals its
		/// ColumnNames constant.
		/// </summary>
		public class PropertyNames
		{ 
            public const string Id = "Id";
            // Sort key of the approval queue deadline, not a table column.
            public const string OrderByMemberDeadline = "OrderByMemberDeadline";
            public const string DocumentId = "DocumentId";
            public const string ApprovalProcessId = "ApprovalProcessId";
            public const string ApprovalProcessMemberId = "ApprovalProcessMemberId";
            public const string Note = "Note";
            public const string CurrentNote = "CurrentNote";
            public const string CreatedUtc = "CreatedUtc";
            public const string Priority = "Priority";
            public const string UserId = "UserId";
            public const string PacketTemplateId = "PacketTemplateId";
            public const string PacketTemplateKeyFieldValue = "PacketTemplateKeyFieldValue";
            public const string AssigningUserId = "AssigningUserId";
            public const string ApprovalSignatureTargetDocumentId = "ApprovalSignatureTargetDocumentId";
            public const string AssigningUserName = "AssigningUserName";
            public const string ActingUserName = "ActingUserName";
            public const string Direction = "Direction";
		}
		#endregion	


		/// <summary>
		/// Fetches the delegate for mapName and calls it; for "esDefault" this returns the cached
		/// map from esDefault. A name that was never registered makes the Dictionary indexer throw
		/// KeyNotFoundException, so the null branch runs only if a null delegate was stored under
		/// that name.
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
		/// Called from the static constructor under a lock on the type object. It creates the
		/// delegate table and the single instance if either is missing, then registers esDefault
		/// under "esDefault". Dictionary.Add throws on a duplicate key, so a second call would
		/// throw instead of registering again.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(ApprovalProcessStepMetadata))
			{
				if(ApprovalProcessStepMetadata.mapDelegates == null)
				{
					ApprovalProcessStepMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(ApprovalProcessStepMetadata.meta == null)
				{
					ApprovalProcessStepMetadata.meta = new ApprovalProcessStepMetadata();
				}	
				
				// Binds the instance method of the shared meta object, so the cache it fills is
				// that object's _providerMetadataMaps.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Calls the delegate once at registration so the provider map is built and cached
				// before any caller asks for it.
				mapMethod("esDefault");
			}
			// The 0 only lands in _esDefault; the method is called for its side effects.
			return 0;
		}	
		
		/// <summary>
		/// Builds the provider map on the first call and returns the same cached object afterwards.
		/// The check uses mapName, but the store and the return use the literal "esDefault". The
		/// two agree when mapName is "esDefault", the only name registered.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// This local meta hides the static meta field inside the block.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				// Each type map pairs a column with a SQL Server type name and a CLR type name;
				// for example, Priority maps to int and System.Int32.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ApprovalProcessId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ApprovalProcessMemberId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Note", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CurrentNote", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("Priority", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("PacketTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("PacketTemplateKeyFieldValue", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("AssigningUserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ApprovalSignatureTargetDocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("AssigningUserName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ActingUserName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Direction", new esTypeMap("nvarchar", "System.String"));
				
			
				// Reads and writes both go to the ApprovalProcessStep table.
				meta.Source = "ApprovalProcessStep";
				meta.Destination = "ApprovalProcessStep";
				
				// Stored procedure names for insert, update, delete, load-all and
				// load-by-primary-key.
				meta.spInsert = "proc_ApprovalProcessStepInsert";				
				meta.spUpdate = "proc_ApprovalProcessStepUpdate";		
				meta.spDelete = "proc_ApprovalProcessStepDelete";
				meta.spLoadAll = "proc_ApprovalProcessStepLoadAll";
				meta.spLoadByPrimaryKey = "proc_ApprovalProcessStepLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		static private ApprovalProcessStepMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		static private int _esDefault;
		
		/// <summary>
		/// Registration must run first because it assigns meta. Calling Widen before it would
		/// dereference a null meta, and the resulting NullReferenceException would fail type
		/// initialization.
		/// </summary>
		static ApprovalProcessStepMetadata()
		{
            _esDefault = RegisterDelegateesDefault();
							// Runs after the provider map is already cached, and receives the
							// finished column collection together with the
							// PacketTemplateKeyFieldValue column name.
							MultiValueStorageMetadata.Widen(ApprovalProcessStepMetadata.meta.Columns, "PacketTemplateKeyFieldValue");

					
		}
	}	
}
