/*
 * A typed query for DocTypeFieldListEpicor; the second constructor sets the alias used in joins.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldListEpicorQuery : esDocTypeFieldListEpicorQuery
	{
		public DocTypeFieldListEpicorQuery()
		{		
		}
		
		public DocTypeFieldListEpicorQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
