/*
 * Typed query for scan records; the alias constructor sets JoinAlias so the query can be referred
 * to by name inside joins.
 */
#region Using directives

using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DirectScanQuery : esDirectScanQuery
	{
		public DirectScanQuery()
		{
		}
		
		public DirectScanQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
