/*
 * Concrete query for DocTypeCaptureForm rows. The alias constructor sets es.JoinAlias so this
 * query can be told apart within joins.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class DocTypeCaptureFormQuery : esDocTypeCaptureFormQuery
	{
		public DocTypeCaptureFormQuery()
		{

		}
		
		public DocTypeCaptureFormQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
