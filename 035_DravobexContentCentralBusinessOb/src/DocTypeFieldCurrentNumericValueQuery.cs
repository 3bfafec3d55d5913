/*
 * Typed query over DocTypeFieldCurrentNumericValue rows; the alias constructor sets es.JoinAlias
 * to tell this table apart in joined queries.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
	public class DocTypeFieldCurrentNumericValueQuery : esDocTypeFieldCurrentNumericValueQuery
	{
		public DocTypeFieldCurrentNumericValueQuery() : base() {}
		public DocTypeFieldCurrentNumericValueQuery(string joinAlias) { this.es.JoinAlias = joinAlias; }
	}

}
