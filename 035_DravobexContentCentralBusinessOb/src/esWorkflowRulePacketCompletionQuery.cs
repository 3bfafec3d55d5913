/*
 * Query base for the WorkflowRulePacketCompletion table. Meta points the dynamic query at the
 * shared metadata singleton. Each property returns a new esQueryItem naming one column and its
 * type, which comparisons such as Id == id turn into filters.
 */
using System;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowRulePacketCompletionQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return WorkflowRulePacketCompletionMetadata.Meta(); }
		}
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, WorkflowRulePacketCompletionMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem WorkflowRuleId
		{
			get { return new esQueryItem(this, WorkflowRulePacketCompletionMetadata.ColumnNames.WorkflowRuleId, esSystemType.Guid); }
		}
		
		public esQueryItem PacketTemplateId
		{
			get { return new esQueryItem(this, WorkflowRulePacketCompletionMetadata.ColumnNames.PacketTemplateId, esSystemType.Guid); }
		}
		
		public esQueryItem PacketTemplateKeyFieldValue
		{
			// PacketTemplateKeyFieldValue is the only string column; the others are Guid or
			// DateTime.
			get { return new esQueryItem(this, WorkflowRulePacketCompletionMetadata.ColumnNames.PacketTemplateKeyFieldValue, esSystemType.String); }
		}
		
		public esQueryItem ModifiedUtc
		{
			get { return new esQueryItem(this, WorkflowRulePacketCompletionMetadata.ColumnNames.ModifiedUtc, esSystemType.DateTime); }
		}
		
	}
}
