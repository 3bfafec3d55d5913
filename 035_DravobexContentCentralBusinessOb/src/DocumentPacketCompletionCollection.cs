/*
 * Collection of document packet completion entities. Rows become DocumentPacketCompletion objects
 * through the two entity factory overrides. One cached query drives loading, and LoadAll goes
 * through dynamic SQL. Typed enumeration and the conversion to a List both walk the base untyped
 * enumerator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects {
	[System.Serializable]
	[System.Xml.Serialization.XmlType("DocumentPacketCompletionCollection")]
	public class DocumentPacketCompletionCollection : esDocumentPacketCompletionCollection, IEnumerable<DocumentPacketCompletion> {
		public DocumentPacketCompletionCollection() {
		}

		/// <summary>
		/// Copies the entity references into a new list in enumeration order, so an empty
		/// collection gives an empty list.
		/// </summary>
		public static implicit operator List<DocumentPacketCompletion>(DocumentPacketCompletionCollection coll) {
			var list = new List<DocumentPacketCompletion>();

			foreach (DocumentPacketCompletion emp in coll)
				list.Add(emp);

			return list;
		}
		#region Protected Properties
		protected override IMetadata Meta {
			get {return DocumentPacketCompletionMetadata.Meta();}
		}
		#endregion

		private DocumentPacketCompletionQuery query;
		protected override esDynamicQuery GetDynamicQuery() {
			if (this.query == null)
			{
				this.query = new DocumentPacketCompletionQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row) {
			return new DocumentPacketCompletion(row);
		}

		protected override esEntity CreateEntity() {
			return new DocumentPacketCompletion();
		}

        /// <summary>
        /// Forwards to the overload with esSqlAccessType.DynamicSQL.
        /// </summary>
        public override bool LoadAll() {
            return LoadAll(esSqlAccessType.DynamicSQL);
        }

		#region Query Logic
		[System.ComponentModel.Browsable(false)]
		public DocumentPacketCompletionQuery Query	{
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

		public bool Load(DocumentPacketCompletionQuery query) {
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
		/// <summary>
		/// Hides the base AddNew to return the entity typed; the as cast yields null if the base
		/// creates something other than a DocumentPacketCompletion.
		/// </summary>
		public new DocumentPacketCompletion AddNew() {
			var val = base.AddNewEntity() as DocumentPacketCompletion;
			return val;
		}

		// Explicit interface implementation for IEnumerable<DocumentPacketCompletion>
		IEnumerator<DocumentPacketCompletion> IEnumerable<DocumentPacketCompletion>.GetEnumerator() {
			// Wraps the untyped enumerator, and the as cast turns any non-matching item into null
			// rather than throwing.
			IEnumerable enumerable = this;
			var enumerator = enumerable.GetEnumerator();
			while (enumerator.MoveNext()) {
				yield return enumerator.Current as DocumentPacketCompletion;
			}
		}
	}
}
