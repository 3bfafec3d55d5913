/*
 * Typed query for packet completion rows, which the entity and collection create lazily and
 * LoadByPacketAndWorkflowRule filters through.
 */
using System;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkflowRulePacketCompletionQuery : esWorkflowRulePacketCompletionQuery
	{
		public WorkflowRulePacketCompletionQuery()
		{

		}

		public WorkflowRulePacketCompletionQuery(string joinAlias)
		{
			// Stores the alias used when this query is joined.
			this.es.JoinAlias = joinAlias;
		}

	}
}
