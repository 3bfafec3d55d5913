/*
 * Query type for ExternalDataSource rows; the string constructor sets the alias this query uses
 * when joined into another query.
 */
using System;
using System.Data.SqlClient;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ExternalDataSourceQuery : esExternalDataSourceQuery
	{
		public ExternalDataSourceQuery()
		{
		}	
		
		public ExternalDataSourceQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}		
	}
}
