/*
 * Query type for capture job input item data; the second constructor sets a join alias for use in
 * joins.
 */
using System; 
using System.Data.SqlClient;
using EntitySpaces.Core; 
using EntitySpaces.Interfaces; 
 
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CaptureJobInputItemDataQuery : esCaptureJobInputItemDataQuery
	{
		public CaptureJobInputItemDataQuery()
		{
		}
		
		public CaptureJobInputItemDataQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
