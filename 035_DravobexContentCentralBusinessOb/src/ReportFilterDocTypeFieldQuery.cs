/*
 * Typed query for ReportFilterDocTypeField rows; one constructor leaves the alias unset, the other
 * stores the given string in es.JoinAlias.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterDocTypeFieldQuery : esReportFilterDocTypeFieldQuery
	{
		public ReportFilterDocTypeFieldQuery()
		{
		}
		
		public ReportFilterDocTypeFieldQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
