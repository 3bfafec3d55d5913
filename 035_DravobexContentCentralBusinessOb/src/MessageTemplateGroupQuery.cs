/*
 * Query over the MessageTemplateGroup table; the string constructor sets its join alias.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class MessageTemplateGroupQuery : esMessageTemplateGroupQuery
	{
		public MessageTemplateGroupQuery()
		{

		}		
		
		public MessageTemplateGroupQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
