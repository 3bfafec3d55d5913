/*
 * Concrete query over workflow rule actions; the alias constructor lets an instance take part in
 * joins under a distinct name.
 */
using System;
using System.Data.Common;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkflowRuleActionQuery : esWorkflowRuleActionQuery
	{
        public WorkflowRuleActionQuery()
		{
		}
        
        public WorkflowRuleActionQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
