/*
 * Describes the ApprovalProcessMember table to the EntitySpaces framework. The abstract query
 * class exposes each of the 24 columns as a typed query item. The metadata class lists those
 * columns with their ordinals, types, key, defaults, nullability and string lengths. One shared
 * metadata instance is created during static initialization, and at the same time the esDefault
 * mapping delegate is registered and run to build and cache the provider map of database types,
 * table name and stored procedure names. Query items and column metadata take their names from the
 * nested ColumnNames constants, but the provider type map repeats them as literal strings, so
 * renaming a column means editing both places.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
 
namespace Dravobex.ContentCentral.BusinessObjects
{
	#region esApprovalProcessMemberQuery
	/// <summary>
	/// Base for typed dynamic queries on this table. Every property below returns a new esQueryItem
	/// on each access, bound to this query, one column name and that column's esSystemType, so the
	/// value type used in the query's clauses matches the column metadata.
	/// </summary>
	[Serializable]
	abstract public class esApprovalProcessMemberQuery : esDynamicQuery
	{
		/// <summary>
		/// Gives the framework the shared metadata instance rather than a new one, so every query
		/// of this type reads the same column list.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				// Reading Meta() touches the metadata class's static field, which runs its static
				// initialization first, so this never sees the instance before
				// RegisterDelegateesDefault has created it.
				return ApprovalProcessMemberMetadata.Meta();
			}
		}


		/// <summary>
		/// The primary key column, typed Guid to match ordinal 0 in the metadata constructor.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem ApprovalProcessId
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.ApprovalProcessId, esSystemType.Guid); }
		} 
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.UserId, esSystemType.Guid); }
		} 
		
		public esQueryItem GroupId
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.GroupId, esSystemType.Guid); }
		} 
		
		public esQueryItem MemberName
		{
			// String items carry esSystemType.String; all five string columns are limited to 50
			// characters in the metadata.
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.MemberName, esSystemType.String); }
		} 
		
		public esQueryItem Position
		{
			// Int32 items are Position, DeadlineMultiplier, DeadlineIntervalInMinutes,
			// RejectToPosition and the two requirement numbers; each matches an int type map
			// entry.
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.Position, esSystemType.Int32); }
		} 
		
		public esQueryItem DeadlineMultiplier
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.DeadlineMultiplier, esSystemType.Int32); }
		} 
		
		public esQueryItem DeadlineInterval
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.DeadlineInterval, esSystemType.String); }
		} 
		
		public esQueryItem DeadlineIntervalInMinutes
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.DeadlineIntervalInMinutes, esSystemType.Int32); }
		} 
		
		public esQueryItem DeadlineWorkflowTriggerId
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.DeadlineWorkflowTriggerId, esSystemType.Guid); }
		} 
		
		public esQueryItem DeadlineWorkflowActionId
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.DeadlineWorkflowActionId, esSystemType.Guid); }
		} 
		
		public esQueryItem DeadlineWorkflowRuleId
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.DeadlineWorkflowRuleId, esSystemType.Guid); }
		} 
		
		public esQueryItem DeadlineMessageTemplateId
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.DeadlineMessageTemplateId, esSystemType.Guid); }
		} 
		
		public esQueryItem ArrivalWorkflowTriggerId
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.ArrivalWorkflowTriggerId, esSystemType.Guid); }
		} 
		
		public esQueryItem ArrivalWorkflowActionId
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.ArrivalWorkflowActionId, esSystemType.Guid); }
		} 
		
		public esQueryItem ArrivalWorkflowRuleId
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.ArrivalWorkflowRuleId, esSystemType.Guid); }
		} 
		
		public esQueryItem ArrivalMessageTemplateId
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.ArrivalMessageTemplateId, esSystemType.Guid); }
		} 
		
		public esQueryItem RejectToPosition
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.RejectToPosition, esSystemType.Int32); }
		} 
		
		public esQueryItem ApprovalRequirementNumber
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.ApprovalRequirementNumber, esSystemType.Int32); }
		} 
		
		public esQueryItem RejectionRequirementNumber
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.RejectionRequirementNumber, esSystemType.Int32); }
		} 
		
		public esQueryItem Type
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.Type, esSystemType.String); }
		} 
		
		public esQueryItem MemberNameOverride
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.MemberNameOverride, esSystemType.String); }
		} 
		
		public esQueryItem GroupMemberRoutingType
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.GroupMemberRoutingType, esSystemType.String); }
		} 
		
		public esQueryItem ApprovalSignatureDefinitionSignatureId
		{
			get { return new esQueryItem(this, ApprovalProcessMemberMetadata.ColumnNames.ApprovalSignatureDefinitionSignatureId, esSystemType.Guid); }
		} 
		
	}
	#endregion
	
	[Serializable]
	public partial class ApprovalProcessMemberMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The single shared metadata object; assigned only inside RegisterDelegateesDefault, under
		/// the type lock, and handed out by Meta().
		/// </summary>
		private static ApprovalProcessMemberMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds its metadata; the only entry added
		/// in this class is "esDefault".
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		/// <summary>
		/// Protected, so instances come from the static registration path rather than from callers.
		/// Columns are added with ordinals 0 through 23 in the same order as the query items and
		/// the type map.
		/// </summary>
		protected ApprovalProcessMemberMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// Id is the only column marked IsInPrimaryKey; its database default is the SQL Server
			// newid() expression, so a new row can get its Guid from the database.
			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			// ApprovalProcessId sets neither IsNullable nor a default, unlike the UserId and
			// GroupId columns that follow.
			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.ApprovalProcessId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.ApprovalProcessId;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.UserId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.UserId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.GroupId, 3, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.GroupId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			// MemberName is capped at 50 characters, in line with its nvarchar type map, and the
			// database supplies an empty string by default.
			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.MemberName, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.MemberName;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			// Int32 columns use NumericPrecision 10, the digit count of an int, while Guid and
			// string columns use 0; Position defaults to 1.
			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.Position, 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.Position;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);

			// DeadlineMultiplier and DeadlineIntervalInMinutes both default to 0 and are not
			// marked nullable; nothing in this class computes one from the other or from
			// DeadlineInterval.
			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.DeadlineMultiplier, 6, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.DeadlineMultiplier;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.DeadlineInterval, 7, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.DeadlineInterval;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.DeadlineIntervalInMinutes, 8, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.DeadlineIntervalInMinutes;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			// Each of the eight workflow and message template Guid columns, ordinals 9 through 16,
			// is nullable and has no default.
			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.DeadlineWorkflowTriggerId, 9, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.DeadlineWorkflowTriggerId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.DeadlineWorkflowActionId, 10, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.DeadlineWorkflowActionId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.DeadlineWorkflowRuleId, 11, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.DeadlineWorkflowRuleId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.DeadlineMessageTemplateId, 12, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.DeadlineMessageTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.ArrivalWorkflowTriggerId, 13, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.ArrivalWorkflowTriggerId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.ArrivalWorkflowActionId, 14, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.ArrivalWorkflowActionId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.ArrivalWorkflowRuleId, 15, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.ArrivalWorkflowRuleId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.ArrivalMessageTemplateId, 16, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.ArrivalMessageTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			// RejectToPosition and the two requirement numbers are nullable Int32 values with no
			// default, unlike Position, which defaults to 1.
			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.RejectToPosition, 17, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.RejectToPosition;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.ApprovalRequirementNumber, 18, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.ApprovalRequirementNumber;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.RejectionRequirementNumber, 19, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.RejectionRequirementNumber;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);

			// Type defaults to an empty string, while MemberNameOverride and
			// GroupMemberRoutingType below are nullable with no default.
			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.Type, 20, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.Type;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.MemberNameOverride, 21, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.MemberNameOverride;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.GroupMemberRoutingType, 22, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.GroupMemberRoutingType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			// The last column, ordinal 23; a new column would take ordinal 24 and need matching
			// entries in ColumnNames, PropertyNames, the query class and the type map.
			c = new esColumnMetadata(ApprovalProcessMemberMetadata.ColumnNames.ApprovalSignatureDefinitionSignatureId, 23, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMemberMetadata.PropertyNames.ApprovalSignatureDefinitionSignatureId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
		}

		#region Constants
		/// <summary>
		/// Database column names, referenced by the query items and by the column metadata. Each
		/// value currently equals its PropertyNames counterpart, but the two sets are kept apart so
		/// a column name can differ from its property name.
		/// </summary>
		public class ColumnNames
		{
			public const string Id = "Id";
			public const string ApprovalProcessId = "ApprovalProcessId";
			public const string UserId = "UserId";
			public const string GroupId = "GroupId";
			public const string MemberName = "MemberName";
			public const string Position = "Position";
			public const string DeadlineMultiplier = "DeadlineMultiplier";
			public const string DeadlineInterval = "DeadlineInterval";
			public const string DeadlineIntervalInMinutes = "DeadlineIntervalInMinutes";
			public const string DeadlineWorkflowTriggerId = "DeadlineWorkflowTriggerId";
			public const string DeadlineWorkflowActionId = "DeadlineWorkflowActionId";
			public const string DeadlineWorkflowRuleId = "DeadlineWorkflowRuleId";
			public const string DeadlineMessageTemplateId = "DeadlineMessageTemplateId";
			public const string ArrivalWorkflowTriggerId = "ArrivalWorkflowTriggerId";
			public const string ArrivalWorkflowActionId = "ArrivalWorkflowActionId";
			public const string ArrivalWorkflowRuleId = "ArrivalWorkflowRuleId";
			public const string ArrivalMessageTemplateId = "ArrivalMessageTemplateId";
			public const string RejectToPosition = "RejectToPosition";
			public const string ApprovalRequirementNumber = "ApprovalRequirementNumber";
			public const string RejectionRequirementNumber = "RejectionRequirementNumber";
			public const string Type = "Type";
			public const string MemberNameOverride = "MemberNameOverride";
			public const string GroupMemberRoutingType = "GroupMemberRoutingType";
			public const string ApprovalSignatureDefinitionSignatureId = "ApprovalSignatureDefinitionSignatureId";
		}

		/// <summary>
		/// Entity property names, assigned to each column's PropertyName in the constructor.
		/// </summary>
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string ApprovalProcessId = "ApprovalProcessId";
			public const string UserId = "UserId";
			public const string GroupId = "GroupId";
			public const string MemberName = "MemberName";
			public const string Position = "Position";
			public const string DeadlineMultiplier = "DeadlineMultiplier";
			public const string DeadlineInterval = "DeadlineInterval";
			public const string DeadlineIntervalInMinutes = "DeadlineIntervalInMinutes";
			public const string DeadlineWorkflowTriggerId = "DeadlineWorkflowTriggerId";
			public const string DeadlineWorkflowActionId = "DeadlineWorkflowActionId";
			public const string DeadlineWorkflowRuleId = "DeadlineWorkflowRuleId";
			public const string DeadlineMessageTemplateId = "DeadlineMessageTemplateId";
			public const string ArrivalWorkflowTriggerId = "ArrivalWorkflowTriggerId";
			public const string ArrivalWorkflowActionId = "ArrivalWorkflowActionId";
			public const string ArrivalWorkflowRuleId = "ArrivalWorkflowRuleId";
			public const string ArrivalMessageTemplateId = "ArrivalMessageTemplateId";
			public const string RejectToPosition = "RejectToPosition";
			public const string ApprovalRequirementNumber = "ApprovalRequirementNumber";
			public const string RejectionRequirementNumber = "RejectionRequirementNumber";
			public const string Type = "Type";
			public const string MemberNameOverride = "MemberNameOverride";
			public const string GroupMemberRoutingType = "GroupMemberRoutingType";
			public const string ApprovalSignatureDefinitionSignatureId = "ApprovalSignatureDefinitionSignatureId";
		}
		#endregion
        
		/// <summary>
		/// Returns the instance built during static initialization; because this reads a static
		/// field of the class, that initialization has finished before the value is returned.
		/// </summary>
		public static ApprovalProcessMemberMetadata Meta()
		{
			return meta;
		}

		public Guid DataID
		{
			get { return base._dataID; } 
		}

		/// <summary>
		/// Fixed at false; the only provider map registered here is esDefault.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		/// <summary>
		/// Looks up the delegate registered for mapName and calls it. A name that was never
		/// registered makes the Dictionary indexer throw KeyNotFoundException. The null branch
		/// applies only if a null delegate was stored.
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
		/// Called once, from the _esDefault field initializer during static initialization. Under a
		/// lock on the type object it creates the delegate dictionary and the shared instance if
		/// they are missing. It then registers esDefault for the "esDefault" map and invokes it at
		/// once, so the provider map is cached before any query asks for it. A second call would
		/// make Dictionary.Add throw on the duplicate key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(ApprovalProcessMemberMetadata))
			{
 				if(ApprovalProcessMemberMetadata.mapDelegates == null)
				{
					ApprovalProcessMemberMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(ApprovalProcessMemberMetadata.meta == null)
				{
					ApprovalProcessMemberMetadata.meta = new ApprovalProcessMemberMetadata();
				}

				// The delegate is bound to the shared instance, so the cached map is stored in
				// that instance's _providerMetadataMaps.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// The return value is discarded; only the caching side effect of this first call
				// is needed.
				mapMethod("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// Builds the provider metadata on the first call, stores it under "esDefault" and returns
		/// that cached object on every later call. Only "esDefault" is passed in this class, so the
		/// ContainsKey check and the stored key match.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
	
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
		

				// Each entry pairs a property name with its SQL Server type and CLR type. The
				// names are literal strings and must stay in step with ColumnNames.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ApprovalProcessId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("GroupId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("MemberName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Position", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("DeadlineMultiplier", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("DeadlineInterval", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DeadlineIntervalInMinutes", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("DeadlineWorkflowTriggerId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DeadlineWorkflowActionId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DeadlineWorkflowRuleId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DeadlineMessageTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ArrivalWorkflowTriggerId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ArrivalWorkflowActionId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ArrivalWorkflowRuleId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ArrivalMessageTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("RejectToPosition", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("ApprovalRequirementNumber", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("RejectionRequirementNumber", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("MemberNameOverride", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("GroupMemberRoutingType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ApprovalSignatureDefinitionSignatureId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				


				// Reads and writes both target the same ApprovalProcessMember table.
				meta.Source = "ApprovalProcessMember";
				meta.Destination = "ApprovalProcessMember";
				
				// Names of the stored procedures for insert, update, delete, load-all and
				// load-by-primary-key on this table.
				meta.spInsert = "proc_ApprovalProcessMemberInsert";
				meta.spUpdate = "proc_ApprovalProcessMemberUpdate";
				meta.spDelete = "proc_ApprovalProcessMemberDelete";
				meta.spLoadAll = "proc_ApprovalProcessMemberLoadAll";
				meta.spLoadByPrimaryKey = "proc_ApprovalProcessMemberLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion

		/// <summary>
		/// The static field initializer that runs the one-time registration; the 0 it stores is not
		/// used. A static field with an initializer placed after this line would run later and
		/// could overwrite meta or mapDelegates after registration had set them.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
