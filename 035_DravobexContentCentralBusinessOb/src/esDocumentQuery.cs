/*
 * Column handles for building dynamic queries over the Document table. Meta returns the shared
 * DocumentMetadata instance. Each property returns a new esQueryItem bound to this query, carrying
 * the column name and system type from that metadata, as used in esDocument's query.Id == id
 * filter.
 */
using System;
using System.Xml.Serialization;
using EntitySpaces;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocumentQuery : esDynamicQuery
	{
		/// <summary>
		/// Every query shares the single instance from DocumentMetadata.Meta(), so no metadata is
		/// built per query.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return DocumentMetadata.Meta();
			}
		}	
			
		#region Columns

		/// <summary>
		/// A new item is built on each access. The types here must match the column entries in
		/// DocumentMetadata, for example Guid for Id and String for CreatedByDomainUserName.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DocumentMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem ImportDocFieldData
		{
			get
			{
				return new esQueryItem(this, DocumentMetadata.ColumnNames.ImportDocFieldData, esSystemType.Boolean);
			}
		}
		
		public esQueryItem CreatedUtc
		{
			get
			{
				return new esQueryItem(this, DocumentMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);
			}
		}
		
		public esQueryItem ModifiedUtc
		{
			get
			{
				return new esQueryItem(this, DocumentMetadata.ColumnNames.ModifiedUtc, esSystemType.DateTime);
			}
		}
		
		public esQueryItem RequiresIndexing
		{
			get
			{
				return new esQueryItem(this, DocumentMetadata.ColumnNames.RequiresIndexing, esSystemType.Boolean);
			}
		}
		
		public esQueryItem DocTypeId
		{
			get
			{
				return new esQueryItem(this, DocumentMetadata.ColumnNames.DocTypeId, esSystemType.Guid);
			}
		}
		
		public esQueryItem CreatedByUserId
		{
			get
			{
				return new esQueryItem(this, DocumentMetadata.ColumnNames.CreatedByUserId, esSystemType.Guid);
			}
		}
		
		public esQueryItem CreatedByDomainUserName
		{
			get
			{
				return new esQueryItem(this, DocumentMetadata.ColumnNames.CreatedByDomainUserName, esSystemType.String);
			}
		}
		
		public esQueryItem CreatedFromCaptureFormTemplateId
		{
			get
			{
				return new esQueryItem(this, DocumentMetadata.ColumnNames.CreatedFromCaptureFormTemplateId, esSystemType.Guid);
			}
		}
		
		#endregion
		
	}
}
