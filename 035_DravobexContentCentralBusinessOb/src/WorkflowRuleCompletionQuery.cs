/*
 * Typed query for completion rows, which the collection creates lazily and which its Load method
 * accepts.
 */
using System;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkflowRuleCompletionQuery : esWorkflowRuleCompletionQuery
	{
		public WorkflowRuleCompletionQuery()
		{

		}

		public WorkflowRuleCompletionQuery(string joinAlias)
		{
			// Stores the alias used when this query is joined.
			this.es.JoinAlias = joinAlias;
		}

	}
}
