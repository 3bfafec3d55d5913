/*
 * Abstract dynamic query over DocTypeShortLinkSharePermission that takes its column metadata from
 * the shared Meta() instance. Each column property returns a new esQueryItem typed for that
 * column, used in conditions such as query.DocTypeId == docTypeId.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeShortLinkSharePermissionQuery : esDynamicQuery
	{		
		override protected IMetadata Meta
		{
			get
			{
				return DocTypeShortLinkSharePermissionMetadata.Meta();
			}
		}	

		public esQueryItem DocTypeId
		{
			get
			{
				return new esQueryItem(this, DocTypeShortLinkSharePermissionMetadata.ColumnNames.DocTypeId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem AllowShortLinkSharing
		{
			get
			{
				return new esQueryItem(this, DocTypeShortLinkSharePermissionMetadata.ColumnNames.AllowShortLinkSharing, esSystemType.Boolean);
			}
		} 

		protected esDocTypeShortLinkSharePermissionQuery()
		{
		}

	}
}
