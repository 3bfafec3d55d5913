/*
 * Query type for capture job input items; the second constructor sets a join alias for use in
 * joins.
 */
using System; 
using System.Data.SqlClient;
using EntitySpaces.Core; 
using EntitySpaces.Interfaces; 
 
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CaptureJobInputItemQuery : esCaptureJobInputItemQuery
	{
		public CaptureJobInputItemQuery()
		{
		}
		
		public CaptureJobInputItemQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
