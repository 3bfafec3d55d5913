/*
 * Typed query for signature sessions; the alias overload names it inside joins, as "ssq" in
 * HasDocumentAndUser.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class SignatureSessionQuery : esSignatureSessionQuery
	{
		public SignatureSessionQuery()
		{

		}
		
		public SignatureSessionQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
	}
}
