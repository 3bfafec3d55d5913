/*
 * Entity for one document packet completion row, tied to its metadata and to a single lazily built
 * query object that Query, GetDynamicQuery and Load all share.
 */
using System.Data;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects {
	[System.Serializable]
	public class DocumentPacketCompletion : esDocumentPacketCompletion {
		public DocumentPacketCompletion() {
		}

		public DocumentPacketCompletion(DataRow row)
			: base(row) {
		}
		#region Protected Properties
		protected override IMetadata Meta {
			get {return DocumentPacketCompletionMetadata.Meta();}
		}
		#endregion

		private DocumentPacketCompletionQuery query;
		protected override esDocumentPacketCompletionQuery GetDynamicQuery() {
			if (this.query == null)
			{
				this.query = new DocumentPacketCompletionQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		#region Query Logic
		[System.ComponentModel.Browsable(false)]
		public DocumentPacketCompletionQuery Query {
			get {
				if (this.query == null) {
					this.query = new DocumentPacketCompletionQuery();
					this.InitQuery(query);
				}
				return this.query;
			}
		}

		public void QueryReset() {
			this.query = null;
		}

		/// <summary>
		/// The given query replaces the cached one before it is initialized, so later Query reads
		/// return it until QueryReset clears the field and the next access builds a fresh query.
		/// </summary>
		public bool Load(DocumentPacketCompletionQuery query) {
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}
