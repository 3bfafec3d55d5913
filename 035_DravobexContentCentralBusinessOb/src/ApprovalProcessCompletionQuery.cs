/*
 * Query type for approval process completions; the string constructor stores the given alias in
 * es.JoinAlias.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ApprovalProcessCompletionQuery : esApprovalProcessCompletionQuery
	{
		public ApprovalProcessCompletionQuery()
			: base()
		{
		}

		public ApprovalProcessCompletionQuery(string joinAlias)
			: base()
		{
			this.es.JoinAlias = joinAlias;
		}

	}
}
