/*
 * Typed query for notification records; the alias overload lets it be joined into another query
 * under that name.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class SignatureSessionNotificationQuery : esSignatureSessionNotificationQuery
	{
		public SignatureSessionNotificationQuery()
		{

		}
		
		public SignatureSessionNotificationQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
	}
}
