/*
 * Supplies column items for building dynamic queries against WorkflowRuleAction, as in
 * query.Where(query.Id == id) in the entity's dynamic load by key. Each getter makes a new
 * esQueryItem bound to this query with the column's system type, and Meta returns the shared
 * metadata singleton.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowRuleActionQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return WorkflowRuleActionMetadata.Meta(); }
		}
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, WorkflowRuleActionMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem WorkflowRuleId
		{
			get { return new esQueryItem(this, WorkflowRuleActionMetadata.ColumnNames.WorkflowRuleId, esSystemType.Guid); }
		}
		
		public esQueryItem WorkflowActionId
		{
			get { return new esQueryItem(this, WorkflowRuleActionMetadata.ColumnNames.WorkflowActionId, esSystemType.Guid); }
		}
		
		public esQueryItem ItemOrder
		{
			get { return new esQueryItem(this, WorkflowRuleActionMetadata.ColumnNames.ItemOrder, esSystemType.Int32); }
		}
		

	}
}
