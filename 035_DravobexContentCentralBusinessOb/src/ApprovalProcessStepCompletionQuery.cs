/*
 * Typed query over approval step completion rows; the alias constructor sets es.JoinAlias so this
 * table can be told apart in joined queries.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]	
	public class ApprovalProcessStepCompletionQuery : esApprovalProcessStepCompletionQuery
	{
		public ApprovalProcessStepCompletionQuery()
			: base()
		{
		}
		
		public ApprovalProcessStepCompletionQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
