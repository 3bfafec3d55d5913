using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Represents the EntitySpaces DynamicQuery Query for the 'UIThemev7Storage' table
	/// </summary>
	[Serializable]
	public class UIThemev7StorageQuery : esUIThemev7StorageQuery
	{
		public UIThemev7StorageQuery()
			: base()
		{
		}

		/// <summary>
		/// The alias names this query when it is used in a join.
		/// </summary>
		public UIThemev7StorageQuery(string joinAlias)
			: this()
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
