/*
 * Concrete query over signature definitions; the second constructor sets a join alias so the query
 * can be joined under that name.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class SignatureDefinitionQuery : esSignatureDefinitionQuery
	{
  		public SignatureDefinitionQuery()
		{
		}

		public SignatureDefinitionQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
