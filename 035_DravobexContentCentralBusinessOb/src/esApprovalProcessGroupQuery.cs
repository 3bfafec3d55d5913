/*
 * Describes the ApprovalProcessGroup columns for building dynamic queries. Each property returns a
 * new esQueryItem bound to this query, carrying a column name from ApprovalProcessGroupMetadata
 * and the column's system type. The entity's dynamic primary-key load filters with Id from here,
 * and Meta supplies the table metadata the query works against.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessGroupQuery : esDynamicQuery
	{
		/// <summary>
		/// Every query of this type draws its table description from
		/// ApprovalProcessGroupMetadata.Meta().
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return ApprovalProcessGroupMetadata.Meta();
			}
		}	
			
		/// <summary>
		/// A new item is built on each access, so each use, such as query.Id == id, starts from a
		/// fresh object tied to this query.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessGroupMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		/// <summary>
		/// Tagged as Guid, matching the entity's Guid? property for the same column.
		/// </summary>
		public esQueryItem DocTypeId
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessGroupMetadata.ColumnNames.DocTypeId, esSystemType.Guid);
			}
		}
		
		public esQueryItem Name
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessGroupMetadata.ColumnNames.Name, esSystemType.String);
			}
		}
		
		public esQueryItem Description
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessGroupMetadata.ColumnNames.Description, esSystemType.String);
			}
		}
		
		/// <summary>
		/// Boolean items here line up with the entity's nullable Boolean properties.
		/// </summary>
		public esQueryItem AssignToDocument
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessGroupMetadata.ColumnNames.AssignToDocument, esSystemType.Boolean);
			}
		}
		
		public esQueryItem RequireAssignment
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessGroupMetadata.ColumnNames.RequireAssignment, esSystemType.Boolean);
			}
		}
		
		public esQueryItem EnableAutoStartOnCapture
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessGroupMetadata.ColumnNames.EnableAutoStartOnCapture, esSystemType.Boolean);
			}
		}
		
		public esQueryItem EnableAutoStartOnUpdate
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessGroupMetadata.ColumnNames.EnableAutoStartOnUpdate, esSystemType.Boolean);
			}
		}
		
		public esQueryItem HideAfterRelatedAssignment
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessGroupMetadata.ColumnNames.HideAfterRelatedAssignment, esSystemType.Boolean);
			}
		}
		
		/// <summary>
		/// The trigger, action and rule key items are all tagged as Guid, like the entity
		/// properties they mirror.
		/// </summary>
		public esQueryItem AutoStartCaptureWorkflowTriggerId
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessGroupMetadata.ColumnNames.AutoStartCaptureWorkflowTriggerId, esSystemType.Guid);
			}
		}
		
		public esQueryItem AutoStartArrivalWorkflowTriggerId
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessGroupMetadata.ColumnNames.AutoStartArrivalWorkflowTriggerId, esSystemType.Guid);
			}
		}
		
		public esQueryItem AutoStartUpdateWorkflowTriggerId
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessGroupMetadata.ColumnNames.AutoStartUpdateWorkflowTriggerId, esSystemType.Guid);
			}
		}
		
		public esQueryItem AutoStartWorkflowActionId
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessGroupMetadata.ColumnNames.AutoStartWorkflowActionId, esSystemType.Guid);
			}
		}
		
		public esQueryItem AutoStartWorkflowRuleId
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessGroupMetadata.ColumnNames.AutoStartWorkflowRuleId, esSystemType.Guid);
			}
		}
	}
}
