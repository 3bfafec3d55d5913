/*
 * Typed dynamic query over the ExportDownloadToken table. Meta supplies the shared metadata
 * instance, and each property returns a query item bound to one column and its system type.
 * Callers combine these items into conditions, as esExportDownloadToken does with query.Token ==
 * token.
 */
using System;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esExportDownloadTokenQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return ExportDownloadTokenMetadata.Meta();
			}
		}	
		
		#region QueryItem Members
		
		/// <summary>
		/// Each access creates a new item; nothing is cached between calls.
		/// </summary>
		public esQueryItem Token
		{
			get
			{
				return new esQueryItem(this, ExportDownloadTokenMetadata.ColumnNames.Token, esSystemType.Guid);
			}
		} 
		
		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, ExportDownloadTokenMetadata.ColumnNames.UserId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem FileName
		{
			get
			{
				return new esQueryItem(this, ExportDownloadTokenMetadata.ColumnNames.FileName, esSystemType.String);
			}
		} 
		
		public esQueryItem CreatedUtc
		{
			get
			{
				return new esQueryItem(this, ExportDownloadTokenMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);
			}
		} 
		
		public esQueryItem ExpiresUtc
		{
			get
			{
				return new esQueryItem(this, ExportDownloadTokenMetadata.ColumnNames.ExpiresUtc, esSystemType.DateTime);
			}
		} 
		
		#endregion
		
	}
	
}
