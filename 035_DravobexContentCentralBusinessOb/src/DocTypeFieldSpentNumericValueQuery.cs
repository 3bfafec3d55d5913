/*
 * Typed query over spent numeric values; the alias constructor names the query inside joins, as
 * ValueExistsForDocTypeField does with "q".
 */
using System;
using System.Data.Common;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldSpentNumericValueQuery : esDocTypeFieldSpentNumericValueQuery
	{
        public DocTypeFieldSpentNumericValueQuery()
        {

        }

		public DocTypeFieldSpentNumericValueQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
