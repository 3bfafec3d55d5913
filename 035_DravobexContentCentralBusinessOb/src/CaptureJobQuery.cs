/*
 * Query type for capture jobs; the second constructor sets a join alias for use in joins.
 */
using System; 
using System.Data.SqlClient;
using EntitySpaces.Core; 
using EntitySpaces.Interfaces; 
 
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CaptureJobQuery : esCaptureJobQuery
	{
		public CaptureJobQuery()
		{
		}
		
		public CaptureJobQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
