/*
 * Typed EntitySpaces query for WorkflowRuleTrigger, optionally carrying a join alias for joined
 * queries.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkflowRuleTriggerQuery : esWorkflowRuleTriggerQuery
	{
		public WorkflowRuleTriggerQuery()
		{
		}
		
		public WorkflowRuleTriggerQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
