using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Column accessors for PostScanDocumentThumbnail queries. Each access returns a new
	/// esQueryItem typed to match the metadata.
	/// </summary>
	[Serializable]
	abstract public class esPostScanDocumentThumbnailQuery : esDynamicQuery
	{
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return PostScanDocumentThumbnailMetadata.Meta(); }
		}	
		
		public esQueryItem PostScanDocumentId
		{
			get {return new esQueryItem(this, PostScanDocumentThumbnailMetadata.ColumnNames.PostScanDocumentId, esSystemType.Guid);}
		} 
		
		public esQueryItem ThumbnailPath
		{
			get {return new esQueryItem(this, PostScanDocumentThumbnailMetadata.ColumnNames.ThumbnailPath, esSystemType.String);}
		} 
	
	}
}
