/*
 * Extends esMimeTypeQuery with two constructors; the second one stores the given string as the
 * join alias.
 */
using EntitySpaces.Core;
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class MimeTypeQuery : esMimeTypeQuery
	{
		public MimeTypeQuery()
		{
		}
		
		public MimeTypeQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
