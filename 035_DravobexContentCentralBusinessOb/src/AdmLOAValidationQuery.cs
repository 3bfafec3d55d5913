/*
 * Typed query for LOA validations; the string constructor sets es.JoinAlias for use in joins.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class AdmLOAValidationQuery : esAdmLOAValidationQuery
	{
		public AdmLOAValidationQuery() { }

		public AdmLOAValidationQuery(string joinAlias) {
		    this.es.JoinAlias = joinAlias; 
		}
    }
}
