/*
 * Typed query for theme records, optionally carrying a join alias for joined queries.
 */
using System;
using System.Data.Common;

using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UIThemeQuery : esUIThemeQuery
	{
		public UIThemeQuery()
		{
		}
		
		public UIThemeQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
    }
}
