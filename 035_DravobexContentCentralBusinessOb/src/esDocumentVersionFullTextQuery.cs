/*
 * Column handles for dynamic DocumentVersionFullText queries, with Meta taken from
 * DocumentVersionFullTextMetadata.Meta(). The column names are literal strings here, so they must
 * be kept in step with that metadata by hand.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocumentVersionFullTextQuery : esDynamicQuery
	{
		protected override IMetadata Meta
		{
			get { return DocumentVersionFullTextMetadata.Meta(); }
		}
		
		#region QueryItem
		
		public esQueryItem DocumentVersionId
		{
			get { return new esQueryItem(this, "DocumentVersionId", esSystemType.Guid); }
		}
		
		public esQueryItem FullText
		{
			get { return new esQueryItem(this, "FullText", esSystemType.String); }
		}
		
		#endregion
		
	}
}
