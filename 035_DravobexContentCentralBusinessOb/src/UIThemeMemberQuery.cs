/*
 * Typed query for theme memberships; the alias constructor sets the join alias.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UIThemeMemberQuery : esUIThemeMemberQuery
	{
		public UIThemeMemberQuery()
		{

		}

		public UIThemeMemberQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
