/*
 * Lists the thirteen DocumentPath columns as query items for building dynamic queries, and Meta
 * supplies the shared DocumentPathMetadata instance. The class is abstract, so a concrete derived
 * query is needed to create one.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocumentPathQuery : esDynamicQuery
	{
		
		override protected IMetadata Meta
		{
			get { return DocumentPathMetadata.Meta(); }
		}
		
		
		/// <summary>
		/// Each property returns a new esQueryItem for this query on every read. Its system type
		/// matches the entity property: Guid for the four ids, String for the names, folder and
		/// path, Int32 for the two version parts and DateTime for ModifiedUtc.
		/// </summary>
		public esQueryItem DocumentId
		{
			get { return new esQueryItem(this, DocumentPathMetadata.ColumnNames.DocumentId, esSystemType.Guid); }
		}
		
		public esQueryItem DocumentVersionId
		{
			get { return new esQueryItem(this, DocumentPathMetadata.ColumnNames.DocumentVersionId, esSystemType.Guid); }
		}
		
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, DocumentPathMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
		}
		
		public esQueryItem DocumentFolderId
		{
			get { return new esQueryItem(this, DocumentPathMetadata.ColumnNames.DocumentFolderId, esSystemType.Guid); }
		}
		
		public esQueryItem CatalogName
		{
			get { return new esQueryItem(this, DocumentPathMetadata.ColumnNames.CatalogName, esSystemType.String); }
		}
		
		public esQueryItem DocTypeName
		{
			get { return new esQueryItem(this, DocumentPathMetadata.ColumnNames.DocTypeName, esSystemType.String); }
		}
		
		public esQueryItem DocFolder
		{
			get { return new esQueryItem(this, DocumentPathMetadata.ColumnNames.DocFolder, esSystemType.String); }
		}
		
		public esQueryItem BaseName
		{
			get { return new esQueryItem(this, DocumentPathMetadata.ColumnNames.BaseName, esSystemType.String); }
		}
		
		public esQueryItem DocName
		{
			get { return new esQueryItem(this, DocumentPathMetadata.ColumnNames.DocName, esSystemType.String); }
		}
		
		public esQueryItem VersionMajor
		{
			get { return new esQueryItem(this, DocumentPathMetadata.ColumnNames.VersionMajor, esSystemType.Int32); }
		}
		
		public esQueryItem VersionMinor
		{
			get { return new esQueryItem(this, DocumentPathMetadata.ColumnNames.VersionMinor, esSystemType.Int32); }
		}
		
		public esQueryItem DocPath
		{
			get { return new esQueryItem(this, DocumentPathMetadata.ColumnNames.DocPath, esSystemType.String); }
		}
		
		public esQueryItem ModifiedUtc
		{
			get { return new esQueryItem(this, DocumentPathMetadata.ColumnNames.ModifiedUtc, esSystemType.DateTime); }
		}
		
	}
}
