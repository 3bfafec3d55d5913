/*
 * Supplies column items for dynamic queries against WorkflowRuleCompletion, one per column with
 * its system type; the entity's dynamic load by key filters on Id. Each getter returns a new
 * esQueryItem tied to this query, so items from different queries are never shared. Meta returns
 * the singleton from WorkflowRuleCompletionMetadata.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowRuleCompletionQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return WorkflowRuleCompletionMetadata.Meta(); }
		}
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, WorkflowRuleCompletionMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem WorkflowRuleId
		{
			get { return new esQueryItem(this, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId, esSystemType.Guid); }
		}
		
		public esQueryItem DocumentId
		{
			get { return new esQueryItem(this, WorkflowRuleCompletionMetadata.ColumnNames.DocumentId, esSystemType.Guid); }
		}
		
		public esQueryItem PostScanDocumentId
		{
			get { return new esQueryItem(this, WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId, esSystemType.Guid); }
		}
		
		public esQueryItem ModifiedUtc
		{
			get { return new esQueryItem(this, WorkflowRuleCompletionMetadata.ColumnNames.ModifiedUtc, esSystemType.DateTime); }
		}
		

	}
}
