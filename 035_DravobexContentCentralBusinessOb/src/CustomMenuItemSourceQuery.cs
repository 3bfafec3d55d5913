/*
 * Query type for custom menu item sources; one constructor also sets a join alias.
 */
namespace Dravobex.ContentCentral.BusinessObjects {
	[System.Serializable]
	public class CustomMenuItemSourceQuery : esCustomMenuItemSourceQuery {
		public CustomMenuItemSourceQuery() {
		}

		public CustomMenuItemSourceQuery(string joinAlias) {
			base.es.JoinAlias = joinAlias;
		}
	}
}
