/*
 * Query class for these records; the string constructor stores its argument as the join alias used
 * when this query takes part in a join.
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class DocTypeFieldFieldChoicesQuery : esDocTypeFieldFieldChoicesQuery
    {
		public DocTypeFieldFieldChoicesQuery() { /*nop*/ }
		
		/// <summary>
		/// Gives the query a join alias, so the same table can appear more than once in one joined
		/// query.
		/// </summary>
		public DocTypeFieldFieldChoicesQuery(string joinAlias) {
            this.es.JoinAlias = joinAlias;
		}
    }
}
