using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Represents the EntitySpaces DynamicQuery Query for the 'UIThemev7Member' table
	/// </summary>
	[Serializable]
	public class UIThemev7MemberQuery : esUIThemev7MemberQuery
	{
		public UIThemev7MemberQuery()
			: base()
		{
		}

		/// <summary>
		/// The alias names this query when it is used in a join.
		/// </summary>
		public UIThemev7MemberQuery(string joinAlias)
			: this()
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
