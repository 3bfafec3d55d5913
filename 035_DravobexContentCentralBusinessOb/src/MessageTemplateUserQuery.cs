/*
 * Query over the MessageTemplateUser table; the string constructor sets its join alias.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class MessageTemplateUserQuery : esMessageTemplateUserQuery
	{
		public MessageTemplateUserQuery()
		{

		}		
		
		public MessageTemplateUserQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
