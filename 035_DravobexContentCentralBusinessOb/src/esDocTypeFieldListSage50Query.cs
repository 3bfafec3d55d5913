/*
 * Query columns for the DocTypeFieldListSage50 table: each property returns a new esQueryItem for
 * one column name and its type, which filters such as query.Id == id are built from. Meta supplies
 * the shared metadata singleton.
 */
#region Using directives

using System;
using System.Data.SqlTypes;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocTypeFieldListSage50Query : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				// Returns the singleton that DocTypeFieldListSage50Metadata builds during its type
				// initialization.
				return DocTypeFieldListSage50Metadata.Meta();
			}
		}	
		
		/// <summary>
		/// esDocTypeFieldListSage50 filters on this item in LoadByPrimaryKeyDynamic.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListSage50Metadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem IntegrationApplicationId
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListSage50Metadata.ColumnNames.IntegrationApplicationId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ResourceType
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListSage50Metadata.ColumnNames.ResourceType, esSystemType.String);
			}
		} 
		
		public esQueryItem ResourceField
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListSage50Metadata.ColumnNames.ResourceField, esSystemType.String);
			}
		} 
		
		public esQueryItem LastCacheRefreshUtc
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListSage50Metadata.ColumnNames.LastCacheRefreshUtc, esSystemType.DateTime);
			}
		} 
	}
}
