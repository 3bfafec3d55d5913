/*
 * Abstract query base for the document version file entity, whose properties each return a new
 * esQueryItem naming one column and its EntitySpaces type, for use in filter expressions such as
 * query.DocumentVersionId == id in the entity's dynamic primary-key load. Meta supplies the column
 * metadata the query builds from. The protected constructor means only derived query classes can
 * be created.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentVersionFileCBQuery : esDynamicQuery
	{
		/// <summary>
		/// Metadata used when the query resolves its columns; it is the same metadata class whose
		/// ColumnNames the entity inherits.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return DocumentVersionFileCBMetadata.Meta(); }
		}

		#region DocumentVersionId
		
		/// <summary>
		/// Every access returns a new item. Column names are plain strings matched against the
		/// metadata, so a misspelled name here is not caught at compile time.
		/// </summary>
		public esQueryItem DocumentVersionId
		{
			get { return new esQueryItem(this, "DocumentVersionId", esSystemType.Guid); }
		}
		
		#endregion

		#region DocFolder

		public esQueryItem DocFolder
		{
			get { return new esQueryItem(this, "DocFolder", esSystemType.String); }
		}
		
		#endregion

		#region BaseName

		public esQueryItem BaseName
		{
			get { return new esQueryItem(this, "BaseName", esSystemType.String); }
		}
		
		#endregion

		#region DocName

		public esQueryItem DocName
		{
			get { return new esQueryItem(this, "DocName", esSystemType.String); }
		}
		
		#endregion

		#region FileSize
		
		/// <summary>
		/// Typed Int64, matching the entity's FileSize property and the exact-type check in
		/// SetProperty.
		/// </summary>
		public esQueryItem FileSize
		{
			get { return new esQueryItem(this, "FileSize", esSystemType.Int64); }
		}
		
		#endregion

		#region DocumentId
		
		public esQueryItem DocumentId
		{
			get { return new esQueryItem(this, "DocumentId", esSystemType.Guid); }
		}
		
		#endregion

		#region CreatedByUserId
		
		public esQueryItem CreatedByUserId
		{
			get { return new esQueryItem(this, "CreatedByUserId", esSystemType.Guid); }
		}
		
		#endregion

		#region CreatedByDomainUserName

		public esQueryItem CreatedByDomainUserName
		{
			get { return new esQueryItem(this, "CreatedByDomainUserName", esSystemType.String); }
		}
		
		#endregion

		#region CatalogId
		
		public esQueryItem CatalogId
		{
			get { return new esQueryItem(this, "CatalogId", esSystemType.Guid); }
		}
		
		#endregion

		#region CatalogName

		public esQueryItem CatalogName
		{
			get { return new esQueryItem(this, "CatalogName", esSystemType.String); }
		}
		
		#endregion

		#region DocTypeId
		
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, "DocTypeId", esSystemType.Guid); }
		}
		
		#endregion

		#region DocTypeName

		public esQueryItem DocTypeName
		{
			get { return new esQueryItem(this, "DocTypeName", esSystemType.String); }
		}
		
		#endregion
		
		#region DocCreatedUtc
		
		public esQueryItem DocCreatedUtc
		{
			get { return new esQueryItem(this, "DocCreatedUtc", esSystemType.DateTime); }
		}
		
		#endregion

		#region DocVersionCreatedUtc
		
		public esQueryItem DocVersionCreatedUtc
		{
			get { return new esQueryItem(this, "DocVersionCreatedUtc", esSystemType.DateTime); }
		}
		
		#endregion

		#region DomainUserName

		public esQueryItem DomainUserName
		{
			get { return new esQueryItem(this, "DomainUserName", esSystemType.String); }
		}
		
		#endregion

		#region PagesCaptured
		
		public esQueryItem PagesCaptured
		{
			get { return new esQueryItem(this, "PagesCaptured", esSystemType.Int32); }
		}
		
		#endregion

		#region VersionMajor
		
		public esQueryItem VersionMajor
		{
			get { return new esQueryItem(this, "VersionMajor", esSystemType.Int32); }
		}
		
		#endregion

		#region IsCurrent
		
		/// <summary>
		/// Boolean-typed item for the IsCurrent column.
		/// </summary>
		public esQueryItem IsCurrent
		{
			get { return new esQueryItem(this, "IsCurrent", esSystemType.Boolean); }
		}
		
		#endregion

		/// <summary>
		/// Protected, so only derived query types can construct one, such as the one the entity's
		/// GetDynamicQuery must return.
		/// </summary>
		protected esDocumentVersionFileCBQuery()
		{
		}
	}
}
