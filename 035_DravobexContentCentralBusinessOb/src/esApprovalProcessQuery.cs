/*
 * Exposes each column of the approval-process entity as a typed item for building EntitySpaces
 * dynamic queries. Every property getter builds a new esQueryItem that names this query as its
 * owner, passes a literal column name, and gives that column's esSystemType. The Meta override
 * ties the query to ApprovalProcessMetadata, which holds the entity's metadata. The class is
 * abstract, so callers use a concrete subclass and combine these items into where, order-by or
 * select clauses.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Marks the query for .NET serialization, so any fields a subclass adds must also be
	/// serializable.
	/// </summary>
	[Serializable]
	abstract public class esApprovalProcessQuery : esDynamicQuery
	{
		/// <summary>
		/// Returns the metadata object for this entity to the esDynamicQuery base; nothing here
		/// checks the literal column names below against it.
		/// </summary>
		override protected IMetadata Meta
		{
			// Calls ApprovalProcessMetadata.Meta() on every read, with no caching in this class.
			get { return ApprovalProcessMetadata.Meta(); }
		}
		
		#region QueryItem Properties
		
		/// <summary>
		/// Each read creates a new esQueryItem, so reading Id twice gives two separate objects,
		/// each owned by this query instance.
		/// </summary>
		public esQueryItem Id
		{
			// Typed as Guid, so values compared against this item should be Guid values rather
			// than strings.
			get { return new esQueryItem(this, "Id", esSystemType.Guid); }
		} 
		
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, "DocTypeId", esSystemType.Guid); }
		} 
		
		/// <summary>
		/// Boolean flag column; the same pattern repeats for every true/false setting below.
		/// </summary>
		public esQueryItem Enabled
		{
			get { return new esQueryItem(this, "Enabled", esSystemType.Boolean); }
		} 
		
		public esQueryItem Name
		{
			get { return new esQueryItem(this, "Name", esSystemType.String); }
		} 
		
		/// <summary>
		/// Int32 column, unlike the string-typed requirement columns that follow.
		/// </summary>
		public esQueryItem Priority
		{
			get { return new esQueryItem(this, "Priority", esSystemType.Int32); }
		} 
		
		public esQueryItem ApprovalRequirement
		{
			// ApprovalRequirement is stored as a String, so filters compare text, not a number or
			// an enum.
			get { return new esQueryItem(this, "ApprovalRequirement", esSystemType.String); }
		} 
		
		public esQueryItem RejectionRequirement
		{
			get { return new esQueryItem(this, "RejectionRequirement", esSystemType.String); }
		} 
		
		public esQueryItem EnableDeadlines
		{
			get { return new esQueryItem(this, "EnableDeadlines", esSystemType.Boolean); }
		} 
		
		/// <summary>
		/// DeadlineType is typed as String, so filters on it match text values.
		/// </summary>
		public esQueryItem DeadlineType
		{
			get { return new esQueryItem(this, "DeadlineType", esSystemType.String); }
		} 
		
		public esQueryItem MembersHaveEqualDeadlines
		{
			get { return new esQueryItem(this, "MembersHaveEqualDeadlines", esSystemType.Boolean); }
		} 
		
		public esQueryItem DeadlineMessageType
		{
			get { return new esQueryItem(this, "DeadlineMessageType", esSystemType.String); }
		} 
		
		/// <summary>
		/// DeadlineMultiplier is an Int32, while DeadlineInterval below is a String.
		/// </summary>
		public esQueryItem DeadlineMultiplier
		{
			get { return new esQueryItem(this, "DeadlineMultiplier", esSystemType.Int32); }
		} 
		
		public esQueryItem DeadlineInterval
		{
			get { return new esQueryItem(this, "DeadlineInterval", esSystemType.String); }
		} 
		
		/// <summary>
		/// This Int32 sits beside the String DeadlineInterval column, so a query can filter on
		/// either the text interval or the integer minute count.
		/// </summary>
		public esQueryItem DeadlineIntervalInMinutes
		{
			get { return new esQueryItem(this, "DeadlineIntervalInMinutes", esSystemType.Int32); }
		} 
		
		/// <summary>
		/// The schedule-reset pair follows the deadline pattern: an Int32 multiplier and a String
		/// interval.
		/// </summary>
		public esQueryItem ScheduleResetMultiplier
		{
			get { return new esQueryItem(this, "ScheduleResetMultiplier", esSystemType.Int32); }
		} 
		
		public esQueryItem ScheduleResetInterval
		{
			get { return new esQueryItem(this, "ScheduleResetInterval", esSystemType.String); }
		} 
		
		/// <summary>
		/// The deadline trigger, action and rule ids are three separate Guid columns, each queried
		/// on its own.
		/// </summary>
		public esQueryItem DeadlineWorkflowTriggerId
		{
			get { return new esQueryItem(this, "DeadlineWorkflowTriggerId", esSystemType.Guid); }
		} 
		
		public esQueryItem DeadlineWorkflowActionId
		{
			get { return new esQueryItem(this, "DeadlineWorkflowActionId", esSystemType.Guid); }
		} 
		
		public esQueryItem DeadlineWorkflowRuleId
		{
			get { return new esQueryItem(this, "DeadlineWorkflowRuleId", esSystemType.Guid); }
		} 
		
		public esQueryItem DeadlineMessageTemplateId
		{
			get { return new esQueryItem(this, "DeadlineMessageTemplateId", esSystemType.Guid); }
		} 
		
		/// <summary>
		/// The auto-start ids use the same Guid pattern as the deadline ids above.
		/// </summary>
		public esQueryItem AutoStartCaptureWorkflowTriggerId
		{
			get { return new esQueryItem(this, "AutoStartCaptureWorkflowTriggerId", esSystemType.Guid); }
		} 
		
		public esQueryItem AutoStartWorkflowActionId
		{
			get { return new esQueryItem(this, "AutoStartWorkflowActionId", esSystemType.Guid); }
		} 
		
		public esQueryItem AutoStartWorkflowRuleId
		{
			get { return new esQueryItem(this, "AutoStartWorkflowRuleId", esSystemType.Guid); }
		} 
		
		public esQueryItem AllowFirstRejection
		{
			get { return new esQueryItem(this, "AllowFirstRejection", esSystemType.Boolean); }
		} 
		
		/// <summary>
		/// The column name string is passed through exactly as written, including the repeated
		/// word.
		/// </summary>
		public esQueryItem DeadlineMessageMessageType
		{
			get { return new esQueryItem(this, "DeadlineMessageMessageType", esSystemType.String); }
		} 
		
		public esQueryItem EnableArrivalMessaging
		{
			get { return new esQueryItem(this, "EnableArrivalMessaging", esSystemType.Boolean); }
		} 
		
		public esQueryItem EnableAutoStart
		{
			get { return new esQueryItem(this, "EnableAutoStart", esSystemType.Boolean); }
		} 
		
		public esQueryItem RemoveOnOtherAssignment
		{
			get { return new esQueryItem(this, "RemoveOnOtherAssignment", esSystemType.Boolean); }
		} 
		
		public esQueryItem AutoStartArrivalWorkflowTriggerId
		{
			get { return new esQueryItem(this, "AutoStartArrivalWorkflowTriggerId", esSystemType.Guid); }
		} 
		
		public esQueryItem AllowCustomRejectToPositions
		{
			get { return new esQueryItem(this, "AllowCustomRejectToPositions", esSystemType.Boolean); }
		} 
		
		/// <summary>
		/// StartPosition is an Int32, so range comparisons on it are numeric.
		/// </summary>
		public esQueryItem StartPosition
		{
			get { return new esQueryItem(this, "StartPosition", esSystemType.Int32); }
		} 
		
		public esQueryItem AllowMemberNameOverride
		{
			get { return new esQueryItem(this, "AllowMemberNameOverride", esSystemType.Boolean); }
		} 
		
		public esQueryItem RequireNote
		{
			get { return new esQueryItem(this, "RequireNote", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowFieldEditLimiter
		{
			get { return new esQueryItem(this, "AllowFieldEditLimiter", esSystemType.Boolean); }
		} 
		
		public esQueryItem LimitAllFieldEditing
		{
			get { return new esQueryItem(this, "LimitAllFieldEditing", esSystemType.Boolean); }
		} 
		
		public esQueryItem CombinePreviousAndCurrentNote
		{
			get { return new esQueryItem(this, "CombinePreviousAndCurrentNote", esSystemType.Boolean); }
		} 
		
		public esQueryItem UseCustomMessageTemplates
		{
			get { return new esQueryItem(this, "UseCustomMessageTemplates", esSystemType.Boolean); }
		} 
		
		/// <summary>
		/// The custom template ids are Guid columns, separate from DeadlineMessageTemplateId above.
		/// </summary>
		public esQueryItem CustomDeadlineMessageTemplateId
		{
			get { return new esQueryItem(this, "CustomDeadlineMessageTemplateId", esSystemType.Guid); }
		} 
		
		public esQueryItem CustomArrivalMessageTemplateId
		{
			get { return new esQueryItem(this, "CustomArrivalMessageTemplateId", esSystemType.Guid); }
		} 
		
		public esQueryItem AttachDocumentToArrivalMessage
		{
			get { return new esQueryItem(this, "AttachDocumentToArrivalMessage", esSystemType.Boolean); }
		} 
		
		public esQueryItem IncludeApproveRejectLinksInArrivalMessage
		{
			get { return new esQueryItem(this, "IncludeApproveRejectLinksInArrivalMessage", esSystemType.Boolean); }
		} 
		
		/// <summary>
		/// Four Guid columns for the approval signature settings start here.
		/// </summary>
		public esQueryItem ApprovalSignatureDefinitionId
		{
			get { return new esQueryItem(this, "ApprovalSignatureDefinitionId", esSystemType.Guid); }
		} 
		
		public esQueryItem ApprovalSignaturePacketTemplateId
		{
			get { return new esQueryItem(this, "ApprovalSignaturePacketTemplateId", esSystemType.Guid); }
		} 
		
		public esQueryItem ApprovalSignatureDocTypeId
		{
			get { return new esQueryItem(this, "ApprovalSignatureDocTypeId", esSystemType.Guid); }
		} 
		
		/// <summary>
		/// Last column item; a new column needs its own getter built the same way, with a matching
		/// name and esSystemType.
		/// </summary>
		public esQueryItem ApprovalSignatureAuthorizedByUserId
		{
			get { return new esQueryItem(this, "ApprovalSignatureAuthorizedByUserId", esSystemType.Guid); }
		}
		
		#endregion
		
	}
}
