/*
 * Dynamic query for document paths; the string overload assigns a join alias.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentPathQuery : esDocumentPathQuery
	{
		public DocumentPathQuery()
		{

		}		
		
		public DocumentPathQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
