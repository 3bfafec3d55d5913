/*
 * Query over the MessageTemplate table; the string constructor sets its join alias.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class MessageTemplateQuery : esMessageTemplateQuery
	{
		public MessageTemplateQuery()
		{

		}		
		
		public MessageTemplateQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
