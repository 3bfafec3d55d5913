/*
 * Exposes query columns for the DocumentVersionAnnotations table, using the shared metadata for
 * mapping. Each property returns a new esQueryItem bound to this query, typed Guid or String for
 * building conditions such as DocumentVersionId == id.
 */
#region Using directives

using System;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using System.Data.SqlTypes;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentVersionAnnotationsQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return DocumentVersionAnnotationsMetadata.Meta(); }
		}
		
		public esQueryItem DocumentVersionId
		{
			get { return new esQueryItem(this, DocumentVersionAnnotationsMetadata.ColumnNames.DocumentVersionId, esSystemType.Guid); }
		}
		
		public esQueryItem Annotation
		{
			get { return new esQueryItem(this, DocumentVersionAnnotationsMetadata.ColumnNames.Annotation, esSystemType.String); }
		}
		
	}
}
