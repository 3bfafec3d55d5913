/*
 * Supplies column handles for building dynamic queries over DocumentVersionFile. Meta points the
 * base query at the shared metadata. Each property returns a new esQueryItem carrying its column
 * name and type, which operators such as == turn into filters for Where.
 */
using System;
using System.Data.SqlClient;

using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentVersionFileQuery : esDynamicQuery
	{
		/// <summary>
		/// Every query instance uses the single metadata object created during
		/// DocumentVersionFileMetadata's static initialization.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return DocumentVersionFileMetadata.Meta(); }
		}

		public esQueryItem DocumentVersionId
		{
			// A new item is built on each read, bound to this query, so filters made from it apply
			// to this query.
			get { return new esQueryItem(this, DocumentVersionFileMetadata.ColumnNames.DocumentVersionId, esSystemType.Guid); }
		}
		
		
		public esQueryItem DocumentFolderId
		{
			get { return new esQueryItem(this, DocumentVersionFileMetadata.ColumnNames.DocumentFolderId, esSystemType.Guid); }
		}
		
		
		public esQueryItem BaseName
		{
			get { return new esQueryItem(this, DocumentVersionFileMetadata.ColumnNames.BaseName, esSystemType.String); }
		}
		
		
		public esQueryItem DocName
		{
			get { return new esQueryItem(this, DocumentVersionFileMetadata.ColumnNames.DocName, esSystemType.String); }
		}
		
		
		public esQueryItem FullTextForIndex
		{
			get { return new esQueryItem(this, DocumentVersionFileMetadata.ColumnNames.FullTextForIndex, esSystemType.Boolean); }
		}
		
		
		public esQueryItem DtsDocTypeId
		{
			get { return new esQueryItem(this, DocumentVersionFileMetadata.ColumnNames.DtsDocTypeId, esSystemType.Int32); }
		}
		
		
		public esQueryItem FileSize
		{
			get { return new esQueryItem(this, DocumentVersionFileMetadata.ColumnNames.FileSize, esSystemType.Int64); }
		}

	}
}
