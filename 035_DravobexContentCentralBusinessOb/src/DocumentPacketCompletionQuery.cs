/*
 * Query type for document packet completions; the string constructor sets a join alias.
 */
namespace Dravobex.ContentCentral.BusinessObjects {
	[System.Serializable]
	public class DocumentPacketCompletionQuery : esDocumentPacketCompletionQuery {
		public DocumentPacketCompletionQuery() {
		}

		public DocumentPacketCompletionQuery(string joinAlias) {
			this.es.JoinAlias = joinAlias;
		}
	}
}
