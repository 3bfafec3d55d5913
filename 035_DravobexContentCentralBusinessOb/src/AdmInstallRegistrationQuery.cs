/*
 * Typed query for install registrations; the string constructor sets es.JoinAlias so the query can
 * take part in a join.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class AdmInstallRegistrationQuery : esAdmInstallRegistrationQuery
	{
		public AdmInstallRegistrationQuery() { }

		public AdmInstallRegistrationQuery(string joinAlias) {
		    this.es.JoinAlias = joinAlias; 
		}
    }
}
