/*
 * Typed query for workflow rules, built with or without a join alias.
 */
using System;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkflowRuleQuery : esWorkflowRuleQuery
	{
		public WorkflowRuleQuery()
		{

		}

		public WorkflowRuleQuery(string joinAlias)
		{
			// Stores the alias used when this query is joined.
			this.es.JoinAlias = joinAlias;
		}

	}
}
