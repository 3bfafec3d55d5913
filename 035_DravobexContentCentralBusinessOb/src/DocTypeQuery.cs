/*
 * Declares the document-type dynamic query, optionally carrying a join alias for use in joins.
 */
#pragma warning disable 1591

namespace Dravobex.ContentCentral.BusinessObjects
{
	[System.Serializable]
	public class DocTypeQuery : esDocTypeQuery
	{
		public DocTypeQuery()
		{

		}
		
		public DocTypeQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	
	}
}
