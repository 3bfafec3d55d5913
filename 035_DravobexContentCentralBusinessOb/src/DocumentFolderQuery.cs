/*
 * Query class for document folders; the string constructor sets the alias used when joining.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentFolderQuery : esDocumentFolderQuery
	{
		public DocumentFolderQuery()
		{

		}		
		public DocumentFolderQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
