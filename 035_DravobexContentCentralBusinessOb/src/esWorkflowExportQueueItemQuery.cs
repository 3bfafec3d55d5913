/*
 * Describes the WorkflowExportQueue columns for EntitySpaces dynamic queries. Each property hands
 * out an esQueryItem naming one column from WorkflowExportQueueItemMetadata together with its
 * esSystemType, and callers combine these into filters such as query.Id == id in the entity's
 * dynamic load. Meta gives the query the same metadata the entity uses, and the class is abstract,
 * so a derived type supplies the concrete query.
 */
using System;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowExportQueueItemQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				// Shares the entity's metadata, so column names in filters match the entity's row
				// columns.
				return WorkflowExportQueueItemMetadata.Meta();
			}
		}	
		
		public esQueryItem Id
		{
			get
			{
				// A new item is built on every access, so two comparisons on the same column in
				// one query do not share an item.
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem IntegrationApplicationId
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.IntegrationApplicationId, esSystemType.Guid);
			}
		}
		
		public esQueryItem WorkflowActionId
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.WorkflowActionId, esSystemType.Guid);
			}
		}
		
		public esQueryItem WorkflowRuleId
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.WorkflowRuleId, esSystemType.Guid);
			}
		}
		
		public esQueryItem WorkflowRuleName
		{
			get
			{
				// Text columns are typed String, matching the entity's string properties.
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.WorkflowRuleName, esSystemType.String);
			}
		}
		
		public esQueryItem WorkflowActionName
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.WorkflowActionName, esSystemType.String);
			}
		}
		
		public esQueryItem TriggerSummary
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.TriggerSummary, esSystemType.String);
			}
		}
		
		public esQueryItem ObjectType
		{
			get
			{
				// Integer columns are typed Int32, matching the entity's nullable Int32
				// properties.
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.ObjectType, esSystemType.Int32);
			}
		}
		
		public esQueryItem DocumentId
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.DocumentId, esSystemType.Guid);
			}
		}
		
		public esQueryItem PacketTemplateId
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.PacketTemplateId, esSystemType.Guid);
			}
		}
		
		public esQueryItem PacketTemplateKeyFieldValue
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.PacketTemplateKeyFieldValue, esSystemType.String);
			}
		}
		
		public esQueryItem Status
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.Status, esSystemType.Int32);
			}
		}
		
		public esQueryItem AttemptCount
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.AttemptCount, esSystemType.Int32);
			}
		}
		
		public esQueryItem NextAttemptUtc
		{
			get
			{
				// Timestamp columns are typed DateTime, so filters compare them against DateTime
				// values.
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.NextAttemptUtc, esSystemType.DateTime);
			}
		}
		
		public esQueryItem LastAttemptUtc
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.LastAttemptUtc, esSystemType.DateTime);
			}
		}
		
		public esQueryItem LastError
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.LastError, esSystemType.String);
			}
		}
		
		public esQueryItem LastErrorShort
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.LastErrorShort, esSystemType.String);
			}
		}
		
		public esQueryItem LastEventLoggedAttempt
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.LastEventLoggedAttempt, esSystemType.Int32);
			}
		}
		
		public esQueryItem CreatedUtc
		{
			get
			{
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);
			}
		}
		
		public esQueryItem ModifiedUtc
		{
			get
			{
				// Each column's esSystemType here agrees with the type of the matching property on
				// esWorkflowExportQueueItem; a new column needs both sides kept in step.
				return new esQueryItem(this, WorkflowExportQueueItemMetadata.ColumnNames.ModifiedUtc, esSystemType.DateTime);
			}
		}
		
	}
}
