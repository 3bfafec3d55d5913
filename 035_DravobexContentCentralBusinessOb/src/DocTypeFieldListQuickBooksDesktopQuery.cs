/*
 * A typed query for DocTypeFieldListQuickBooksDesktop; the second constructor sets the alias this
 * query uses when it is joined.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldListQuickBooksDesktopQuery : esDocTypeFieldListQuickBooksDesktopQuery
	{
		public DocTypeFieldListQuickBooksDesktopQuery()
		{		
		}
		
		public DocTypeFieldListQuickBooksDesktopQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
