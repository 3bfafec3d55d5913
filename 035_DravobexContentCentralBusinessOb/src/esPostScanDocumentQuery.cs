/*
 * Base class for typed PostScanDocument queries on the EntitySpaces esDynamicQuery. It points the
 * query at the PostScanDocument metadata and offers one property per column. Each property builds
 * a new esQueryItem tied to this query, carrying the column name and its system type. Callers
 * combine these items in expressions such as query.Where(query.Id == id).
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPostScanDocumentQuery : esDynamicQuery
	{
		/// <summary>
		/// Column lookups resolve against the shared PostScanDocumentMetadata instance.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return PostScanDocumentMetadata.Meta();
			}
		}
		
		public esQueryItem Id
		{
			get
			{
				// A new item is created on every read, so repeated reads give separate objects
				// bound to the same column.
				return new esQueryItem(this, PostScanDocumentMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem DocumentPath
		{
			get
			{
				return new esQueryItem(this, PostScanDocumentMetadata.ColumnNames.DocumentPath, esSystemType.String);
			}
		} 
		
		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, PostScanDocumentMetadata.ColumnNames.UserId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem CreatedUtc
		{
			get
			{
				return new esQueryItem(this, PostScanDocumentMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);
			}
		} 
		
		public esQueryItem QueueType
		{
			get
			{
				return new esQueryItem(this, PostScanDocumentMetadata.ColumnNames.QueueType, esSystemType.String);
			}
		} 
		
		public esQueryItem DocTypeId
		{
			get
			{
				return new esQueryItem(this, PostScanDocumentMetadata.ColumnNames.DocTypeId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem CaptureSource
		{
			get
			{
				return new esQueryItem(this, PostScanDocumentMetadata.ColumnNames.CaptureSource, esSystemType.String);
			}
		} 
		
		public esQueryItem CreatedByUserId
		{
			get
			{
				return new esQueryItem(this, PostScanDocumentMetadata.ColumnNames.CreatedByUserId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem CreatedByDomainUserName
		{
			get
			{
				return new esQueryItem(this, PostScanDocumentMetadata.ColumnNames.CreatedByDomainUserName, esSystemType.String);
			}
		} 
		
		public esQueryItem MakeSearchableAsIsStoreOcr
		{
			get
			{
				return new esQueryItem(this, PostScanDocumentMetadata.ColumnNames.MakeSearchableAsIsStoreOcr, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem PagesCaptured
		{
			get
			{
				return new esQueryItem(this, PostScanDocumentMetadata.ColumnNames.PagesCaptured, esSystemType.Int32);
			}
		} 
	
	}
}
