/*
 * Describes one database table to the EntitySpaces runtime. For each of its 45 columns it records
 * the name, ordinal, .NET type, key and nullability flags, string length and default expression.
 * For the provider it records SQL type names, the source and destination table, and stored
 * procedure names. A static field initializer calls RegisterDelegateesDefault while the type
 * initializes. That method builds the single ApprovalProcessMetadata instance held in meta,
 * registers its esDefault method under the name "esDefault" in mapDelegates, and calls it once so
 * the provider map is cached. Callers then reach the instance through Meta() and ask
 * GetProviderMetadata for that map, which esDefault hands back from its cache.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Marked serializable so instances can be serialized by .NET; static fields such as meta and
	/// mapDelegates are never part of an instance's serialized state.
	/// </summary>
	[Serializable]
	public class ApprovalProcessMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The one instance of this class, created inside RegisterDelegateesDefault under a lock
		/// and handed out by Meta(). It is filled by the static initializer of _esDefault, which
		/// runs before the first access to a static field of this type.
		/// </summary>
		private static ApprovalProcessMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds its provider-specific metadata; the
		/// only key ever added is "esDefault", bound to the singleton's esDefault method.
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		#region Protected Constructor
		
		/// <summary>
		/// Protected, so instances come from RegisterDelegateesDefault or a subclass. It fills the
		/// inherited _columns collection in ordinal order, and each entry pairs a ColumnNames
		/// constant with the matching PropertyNames constant.
		/// </summary>
		protected ApprovalProcessMetadata()
		{		
			// Starts a new collection, and every column below is appended in the order given, so
			// the ordinal passed to each esColumnMetadata runs 0 through 44 in step with its
			// position.
			_columns = new esColumnMetadataCollection();
            // One variable is reused for every column: each block assigns a fresh esColumnMetadata
            // to c, sets its flags and adds it, so a flag set on one column never carries over to
            // the next.
            esColumnMetadata c;	
		
            // The key column: a Guid at ordinal 0 whose default is the SQL expression newid(),
            // which generates a new GUID when the database supplies the value.
            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.Id;
			// Id is the only column flagged IsInPrimaryKey, so the key is this single Guid.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

            // DocTypeId sets neither IsNullable nor HasDefault; it is the only Guid column other
            // than Id without either flag, since every later Guid column is nullable.
            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.DocTypeId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.Enabled, 2, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.Enabled;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// Defaults are kept as SQL expression text; ((0)) is the bit value 0, that is false,
			// and every Boolean column in this class uses this same default.
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.Name, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.Name;
			// Every string column here carries CharacterMaxLength 50, matching the nvarchar type
			// esDefault gives them.
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// ('') is SQL text for an empty string. DeadlineType, DeadlineMessageType,
			// DeadlineInterval, ScheduleResetInterval and DeadlineMessageMessageType use the same
			// default, while ApprovalRequirement and RejectionRequirement are nullable with no
			// default instead.
			c.Default = @"('')";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.Priority, 4, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.Priority;
			// Int32 columns get NumericPrecision 10, the digit count of Int32.MaxValue 2147483647;
			// Guid, Boolean and String columns get 0.
			c.NumericPrecision = 10;
			c.HasDefault = true;
			// ((5)) makes Priority default to 5. Together with StartPosition, which defaults to
			// ((1)), these are the only Int32 columns whose default is not 0.
			c.Default = @"((5))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.ApprovalRequirement, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.ApprovalRequirement;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			// First nullable column. In this class nullable columns never have a default, and
			// columns with a default are never marked nullable.
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.RejectionRequirement, 6, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.RejectionRequirement;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.EnableDeadlines, 7, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.EnableDeadlines;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.DeadlineType, 8, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.DeadlineType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.MembersHaveEqualDeadlines, 9, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.MembersHaveEqualDeadlines;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.DeadlineMessageType, 10, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.DeadlineMessageType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.DeadlineMultiplier, 11, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.DeadlineMultiplier;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.DeadlineInterval, 12, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.DeadlineInterval;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

            // A separate Int32 column next to the string DeadlineInterval; nothing in this class
            // derives one value from the other.
            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.DeadlineIntervalInMinutes, 13, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.DeadlineIntervalInMinutes;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.ScheduleResetMultiplier, 14, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.ScheduleResetMultiplier;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.ScheduleResetInterval, 15, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.ScheduleResetInterval;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

            // Ordinals 16 to 22 are all nullable Guid columns with no default, so a row may leave
            // these references empty.
            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.DeadlineWorkflowTriggerId, 16, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.DeadlineWorkflowTriggerId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.DeadlineWorkflowActionId, 17, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.DeadlineWorkflowActionId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.DeadlineWorkflowRuleId, 18, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.DeadlineWorkflowRuleId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.DeadlineMessageTemplateId, 19, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.DeadlineMessageTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.AutoStartCaptureWorkflowTriggerId, 20, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.AutoStartCaptureWorkflowTriggerId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.AutoStartWorkflowActionId, 21, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.AutoStartWorkflowActionId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.AutoStartWorkflowRuleId, 22, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.AutoStartWorkflowRuleId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.AllowFirstRejection, 23, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.AllowFirstRejection;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.DeadlineMessageMessageType, 24, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.DeadlineMessageMessageType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.EnableArrivalMessaging, 25, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.EnableArrivalMessaging;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.EnableAutoStart, 26, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.EnableAutoStart;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.RemoveOnOtherAssignment, 27, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.RemoveOnOtherAssignment;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            // This Guid sits at ordinal 28, apart from the other auto-start Guid columns at 20 to
            // 22; the ordinal, not the name, fixes its place in the collection.
            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.AutoStartArrivalWorkflowTriggerId, 28, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.AutoStartArrivalWorkflowTriggerId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.AllowCustomRejectToPositions, 29, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.AllowCustomRejectToPositions;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.StartPosition, 30, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.StartPosition;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.AllowMemberNameOverride, 31, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.AllowMemberNameOverride;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.RequireNote, 32, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.RequireNote;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.AllowFieldEditLimiter, 33, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.AllowFieldEditLimiter;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.LimitAllFieldEditing, 34, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.LimitAllFieldEditing;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.CombinePreviousAndCurrentNote, 35, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.CombinePreviousAndCurrentNote;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.UseCustomMessageTemplates, 36, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.UseCustomMessageTemplates;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.CustomDeadlineMessageTemplateId, 37, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.CustomDeadlineMessageTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.CustomArrivalMessageTemplateId, 38, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.CustomArrivalMessageTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.AttachDocumentToArrivalMessage, 39, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.AttachDocumentToArrivalMessage;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.IncludeApproveRejectLinksInArrivalMessage, 40, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.IncludeApproveRejectLinksInArrivalMessage;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.ApprovalSignatureDefinitionId, 41, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.ApprovalSignatureDefinitionId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.ApprovalSignaturePacketTemplateId, 42, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.ApprovalSignaturePacketTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.ApprovalSignatureDocTypeId, 43, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.ApprovalSignatureDocTypeId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            // Last column, ordinal 44. The constructor, ColumnNames, PropertyNames and the type
            // maps in esDefault each list the columns separately, so adding or renaming a column
            // means changing all four places together.
            c = new esColumnMetadata(ApprovalProcessMetadata.ColumnNames.ApprovalSignatureAuthorizedByUserId, 44, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessMetadata.PropertyNames.ApprovalSignatureAuthorizedByUserId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
		}
		#endregion
		
		/// <summary>
		/// Returns the singleton built during type initialization; reading the static field meta
		/// triggers that initialization first, so the result is set once the initializer has
		/// completed without throwing.
		/// </summary>
		static public ApprovalProcessMetadata Meta()
		{
			return meta;
		}	
		
		/// <summary>
		/// Exposes the base class's _dataID; nothing in this class assigns it.
		/// </summary>
		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Always false; the only map name registered in mapDelegates is "esDefault".
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		} 

		/// <summary>
		/// The collection filled by the constructor: 45 entries with ordinals 0 to 44.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
	   #region ColumnNames
		/// <summary>
		/// Database column names, passed as the first argument to each esColumnMetadata in the
		/// constructor. Here every value equals its constant name and the matching PropertyNames
		/// value, but the two classes are kept apart, so a column and its property could be given
		/// different names.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string DocTypeId = "DocTypeId";
			 public const string Enabled = "Enabled";
			 public const string Name = "Name";
			 public const string Priority = "Priority";
			 public const string ApprovalRequirement = "ApprovalRequirement";
			 public const string RejectionRequirement = "RejectionRequirement";
			 public const string EnableDeadlines = "EnableDeadlines";
			 public const string DeadlineType = "DeadlineType";
			 public const string MembersHaveEqualDeadlines = "MembersHaveEqualDeadlines";
			 public const string DeadlineMessageType = "DeadlineMessageType";
			 public const string DeadlineMultiplier = "DeadlineMultiplier";
			 public const string DeadlineInterval = "DeadlineInterval";
			 public const string DeadlineIntervalInMinutes = "DeadlineIntervalInMinutes";
			 public const string ScheduleResetMultiplier = "ScheduleResetMultiplier";
			 public const string ScheduleResetInterval = "ScheduleResetInterval";
			 public const string DeadlineWorkflowTriggerId = "DeadlineWorkflowTriggerId";
			 public const string DeadlineWorkflowActionId = "DeadlineWorkflowActionId";
			 public const string DeadlineWorkflowRuleId = "DeadlineWorkflowRuleId";
			 public const string DeadlineMessageTemplateId = "DeadlineMessageTemplateId";
			 public const string AutoStartCaptureWorkflowTriggerId = "AutoStartCaptureWorkflowTriggerId";
			 public const string AutoStartWorkflowActionId = "AutoStartWorkflowActionId";
			 public const string AutoStartWorkflowRuleId = "AutoStartWorkflowRuleId";
			 public const string AllowFirstRejection = "AllowFirstRejection";
			 public const string DeadlineMessageMessageType = "DeadlineMessageMessageType";
			 public const string EnableArrivalMessaging = "EnableArrivalMessaging";
			 public const string EnableAutoStart = "EnableAutoStart";
			 public const string RemoveOnOtherAssignment = "RemoveOnOtherAssignment";
			 public const string AutoStartArrivalWorkflowTriggerId = "AutoStartArrivalWorkflowTriggerId";
			 public const string AllowCustomRejectToPositions = "AllowCustomRejectToPositions";
			 public const string StartPosition = "StartPosition";
			 public const string AllowMemberNameOverride = "AllowMemberNameOverride";
			 public const string RequireNote = "RequireNote";
			 public const string AllowFieldEditLimiter = "AllowFieldEditLimiter";
			 public const string LimitAllFieldEditing = "LimitAllFieldEditing";
			 public const string CombinePreviousAndCurrentNote = "CombinePreviousAndCurrentNote";
			 public const string UseCustomMessageTemplates = "UseCustomMessageTemplates";
			 public const string CustomDeadlineMessageTemplateId = "CustomDeadlineMessageTemplateId";
			 public const string CustomArrivalMessageTemplateId = "CustomArrivalMessageTemplateId";
			 public const string AttachDocumentToArrivalMessage = "AttachDocumentToArrivalMessage";
			 public const string IncludeApproveRejectLinksInArrivalMessage = "IncludeApproveRejectLinksInArrivalMessage";
			 public const string ApprovalSignatureDefinitionId = "ApprovalSignatureDefinitionId";
			 public const string ApprovalSignaturePacketTemplateId = "ApprovalSignaturePacketTemplateId";
			 public const string ApprovalSignatureDocTypeId = "ApprovalSignatureDocTypeId";
			 public const string ApprovalSignatureAuthorizedByUserId = "ApprovalSignatureAuthorizedByUserId";
		}
		#endregion	
	
		#region PropertyNames
		/// <summary>
		/// Entity property names, assigned to PropertyName on the matching column in the
		/// constructor.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string DocTypeId = "DocTypeId";
			public const string Enabled = "Enabled";
			public const string Name = "Name";
			public const string Priority = "Priority";
			public const string ApprovalRequirement = "ApprovalRequirement";
			public const string RejectionRequirement = "RejectionRequirement";
			public const string EnableDeadlines = "EnableDeadlines";
			public const string DeadlineType = "DeadlineType";
			public const string MembersHaveEqualDeadlines = "MembersHaveEqualDeadlines";
			public const string DeadlineMessageType = "DeadlineMessageType";
			public const string DeadlineMultiplier = "DeadlineMultiplier";
			public const string DeadlineInterval = "DeadlineInterval";
			public const string DeadlineIntervalInMinutes = "DeadlineIntervalInMinutes";
			public const string ScheduleResetMultiplier = "ScheduleResetMultiplier";
			public const string ScheduleResetInterval = "ScheduleResetInterval";
			public const string DeadlineWorkflowTriggerId = "DeadlineWorkflowTriggerId";
			public const string DeadlineWorkflowActionId = "DeadlineWorkflowActionId";
			public const string DeadlineWorkflowRuleId = "DeadlineWorkflowRuleId";
			public const string DeadlineMessageTemplateId = "DeadlineMessageTemplateId";
			public const string AutoStartCaptureWorkflowTriggerId = "AutoStartCaptureWorkflowTriggerId";
			public const string AutoStartWorkflowActionId = "AutoStartWorkflowActionId";
			public const string AutoStartWorkflowRuleId = "AutoStartWorkflowRuleId";
			public const string AllowFirstRejection = "AllowFirstRejection";
			public const string DeadlineMessageMessageType = "DeadlineMessageMessageType";
			public const string EnableArrivalMessaging = "EnableArrivalMessaging";
			public const string EnableAutoStart = "EnableAutoStart";
			public const string RemoveOnOtherAssignment = "RemoveOnOtherAssignment";
			public const string AutoStartArrivalWorkflowTriggerId = "AutoStartArrivalWorkflowTriggerId";
			public const string AllowCustomRejectToPositions = "AllowCustomRejectToPositions";
			public const string StartPosition = "StartPosition";
			public const string AllowMemberNameOverride = "AllowMemberNameOverride";
			public const string RequireNote = "RequireNote";
			public const string AllowFieldEditLimiter = "AllowFieldEditLimiter";
			public const string LimitAllFieldEditing = "LimitAllFieldEditing";
			public const string CombinePreviousAndCurrentNote = "CombinePreviousAndCurrentNote";
			public const string UseCustomMessageTemplates = "UseCustomMessageTemplates";
			public const string CustomDeadlineMessageTemplateId = "CustomDeadlineMessageTemplateId";
			public const string CustomArrivalMessageTemplateId = "CustomArrivalMessageTemplateId";
			public const string AttachDocumentToArrivalMessage = "AttachDocumentToArrivalMessage";
			public const string IncludeApproveRejectLinksInArrivalMessage = "IncludeApproveRejectLinksInArrivalMessage";
			public const string ApprovalSignatureDefinitionId = "ApprovalSignatureDefinitionId";
			public const string ApprovalSignaturePacketTemplateId = "ApprovalSignaturePacketTemplateId";
			public const string ApprovalSignatureDocTypeId = "ApprovalSignatureDocTypeId";
			public const string ApprovalSignatureAuthorizedByUserId = "ApprovalSignatureAuthorizedByUserId";
		}
		#endregion		
		
		/// <summary>
		/// Looks up the builder for mapName and calls it. The dictionary indexer throws
		/// KeyNotFoundException for a name that was never registered, so the else branch returns
		/// null only when a key is mapped to a null delegate. For "esDefault" the call returns the
		/// map that esDefault cached during type initialization.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		#region MapToMeta Delegates
		/// <summary>
		/// Called once, from the initializer of _esDefault. It creates the delegate dictionary and
		/// the singleton if they are still null, binds esDefault on that singleton, and calls it so
		/// the provider map is cached before anyone asks for it. The returned 0 is stored in
		/// _esDefault and read nowhere else in this class.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// Locks on the Type object so the null checks and the creation steps below cannot
			// interleave if two threads enter this body at once.
			lock (typeof(ApprovalProcessMetadata))
			{
				if(ApprovalProcessMetadata.mapDelegates == null)
				{
					ApprovalProcessMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (ApprovalProcessMetadata.meta == null)
				{
					ApprovalProcessMetadata.meta = new ApprovalProcessMetadata();
				}
				
				// The delegate is bound to the singleton meta, so the map esDefault builds lands
				// in that instance's _providerMetadataMaps, the same instance Meta() returns.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				// Dictionary.Add throws ArgumentException if "esDefault" is already present, so
				// this method must not run twice against the same dictionary.
				mapDelegates.Add("esDefault", mapMethod);
				// The returned map is discarded; the call is made so esDefault caches the map
				// under "esDefault" right away.
				mapMethod("esDefault");
			}
			return 0;
		}
		#endregion
		
		#region esDefault
		/// <summary>
		/// Builds the provider metadata on the first call and caches it in the inherited
		/// _providerMetadataMaps; later calls return the same object. Each type map pairs a column
		/// name with a SQL Server type name and a .NET type name that match the type set for that
		/// column in the constructor.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The cache check uses mapName, while the store and the return use the literal
			// "esDefault"; with "esDefault" as the only name ever passed in, both refer to the
			// same entry. For example, the call from RegisterDelegateesDefault passes "esDefault",
			// finds no entry, builds the map, stores it and returns it.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// Inside this block this local named meta hides the static singleton field of the
				// same name; it is the provider map being built, not an ApprovalProcessMetadata.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				// Keys are literal column names rather than ColumnNames constants, so renaming a
				// column needs a matching edit in these strings.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Enabled", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Priority", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("ApprovalRequirement", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("RejectionRequirement", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("EnableDeadlines", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("DeadlineType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("MembersHaveEqualDeadlines", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("DeadlineMessageType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DeadlineMultiplier", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("DeadlineInterval", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DeadlineIntervalInMinutes", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("ScheduleResetMultiplier", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("ScheduleResetInterval", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DeadlineWorkflowTriggerId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DeadlineWorkflowActionId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DeadlineWorkflowRuleId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DeadlineMessageTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("AutoStartCaptureWorkflowTriggerId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("AutoStartWorkflowActionId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("AutoStartWorkflowRuleId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("AllowFirstRejection", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("DeadlineMessageMessageType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("EnableArrivalMessaging", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("EnableAutoStart", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("RemoveOnOtherAssignment", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AutoStartArrivalWorkflowTriggerId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("AllowCustomRejectToPositions", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("StartPosition", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("AllowMemberNameOverride", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("RequireNote", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowFieldEditLimiter", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("LimitAllFieldEditing", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("CombinePreviousAndCurrentNote", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("UseCustomMessageTemplates", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("CustomDeadlineMessageTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CustomArrivalMessageTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("AttachDocumentToArrivalMessage", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("IncludeApproveRejectLinksInArrivalMessage", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("ApprovalSignatureDefinitionId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ApprovalSignaturePacketTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ApprovalSignatureDocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ApprovalSignatureAuthorizedByUserId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				// Source is the table read from and Destination the table written to; both point
				// at the same ApprovalProcess table.
				meta.Source = "ApprovalProcess";
				meta.Destination = "ApprovalProcess";
				
				// Names of the stored procedures for insert, update, delete, load-all and
				// load-by-primary-key; this class only records the names and never calls them.
				meta.spInsert = "proc_ApprovalProcessInsert";				
				meta.spUpdate = "proc_ApprovalProcessUpdate";		
				meta.spDelete = "proc_ApprovalProcessDelete";
				meta.spLoadAll = "proc_ApprovalProcessLoadAll";
				meta.spLoadByPrimaryKey = "proc_ApprovalProcessLoadByPrimaryKey";
				
				// Stored under "esDefault", so both later calls to this method and
				// GetProviderMetadata receive this one object.
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// meta and mapDelegates are declared earlier without initializers, so they still hold null
		/// when this call runs, and RegisterDelegateesDefault creates both during type
		/// initialization.
		/// </summary>
		static private int _esDefault = ApprovalProcessMetadata.RegisterDelegateesDefault();
	}
}
