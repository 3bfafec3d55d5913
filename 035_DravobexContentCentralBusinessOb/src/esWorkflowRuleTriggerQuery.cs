/*
 * Query base for the WorkflowRuleTrigger table. Meta binds it to the shared metadata, and each
 * property builds a new Guid-typed esQueryItem for one of the three columns, for use in filters.
 */
using System;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowRuleTriggerQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return WorkflowRuleTriggerMetadata.Meta(); }
		}
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, WorkflowRuleTriggerMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem WorkflowRuleId
		{
			get { return new esQueryItem(this, WorkflowRuleTriggerMetadata.ColumnNames.WorkflowRuleId, esSystemType.Guid); }
		}
		
		public esQueryItem WorkflowTriggerId
		{
			get { return new esQueryItem(this, WorkflowRuleTriggerMetadata.ColumnNames.WorkflowTriggerId, esSystemType.Guid); }
		}
		
	}
}
