/*
 * Exposes the DocumentFolder columns as query items for building dynamic queries. Meta supplies
 * the shared DocumentFolderMetadata instance. Each property returns a fresh esQueryItem tied to
 * this query, the column name and the column's EntitySpaces system type. The class is abstract, so
 * a concrete derived query is needed to use it.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocumentFolderQuery : esDynamicQuery
	{
		
		override protected IMetadata Meta
		{
			get { return DocumentFolderMetadata.Meta(); }
		}
		
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, DocumentFolderMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem DocFolder
		{
			get { return new esQueryItem(this, DocumentFolderMetadata.ColumnNames.DocFolder, esSystemType.String); }
		}
		
		public esQueryItem FolderDepth
		{
			get { return new esQueryItem(this, DocumentFolderMetadata.ColumnNames.FolderDepth, esSystemType.Int32); }
		}
		
		public esQueryItem Inherit
		{
			get { return new esQueryItem(this, DocumentFolderMetadata.ColumnNames.Inherit, esSystemType.Boolean); }
		}
		
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, DocumentFolderMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
		}
		
		public esQueryItem HideIfNoViewPermission
		{
			get { return new esQueryItem(this, DocumentFolderMetadata.ColumnNames.HideIfNoViewPermission, esSystemType.Boolean); }
		}
		
	}
}
