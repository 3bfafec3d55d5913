/*
 * Typed query base for DocumentVersionThumbnail. Each property makes an esQueryItem naming one
 * column with its type, and Meta ties the query to the shared DocumentVersionThumbnailMetadata
 * instance.
 */
using System;

using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocumentVersionThumbnailQuery : esDynamicQuery
	{	
		override protected IMetadata Meta
		{
			get { return DocumentVersionThumbnailMetadata.Meta();  }
		}
		
		#region QueryItem Members
		
		public esQueryItem DocumentVersionId
		{
			// A new item is built on every access, so each condition such as
			// query.DocumentVersionId == id gets its own item.
			get { return new esQueryItem(this, DocumentVersionThumbnailMetadata.ColumnNames.DocumentVersionId, esSystemType.Guid); }
		}
		
		public esQueryItem ThumbnailPath
		{
			get { return new esQueryItem(this, DocumentVersionThumbnailMetadata.ColumnNames.ThumbnailPath, esSystemType.String); }
		}
		
		public esQueryItem Processed
		{
			get { return new esQueryItem(this, DocumentVersionThumbnailMetadata.ColumnNames.Processed, esSystemType.Boolean); }
		}
		
		#endregion
		
		protected esDocumentVersionThumbnailQuery()
		{
		}
	}
}
