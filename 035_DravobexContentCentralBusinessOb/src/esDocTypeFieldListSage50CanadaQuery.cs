/*
 * Query columns for the DocTypeFieldListSage50Canada table: each property returns a new
 * esQueryItem bound to one column name and its type, for building filters such as query.Id == id.
 * Meta supplies the shared metadata singleton.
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
	public abstract class esDocTypeFieldListSage50CanadaQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				// Returns the single shared instance from DocTypeFieldListSage50CanadaMetadata.
				return DocTypeFieldListSage50CanadaMetadata.Meta();
			}
		}	
		
		/// <summary>
		/// A new item is created on each access.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListSage50CanadaMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem IntegrationApplicationId
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListSage50CanadaMetadata.ColumnNames.IntegrationApplicationId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ResourceType
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListSage50CanadaMetadata.ColumnNames.ResourceType, esSystemType.String);
			}
		} 
		
		public esQueryItem ResourceField
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListSage50CanadaMetadata.ColumnNames.ResourceField, esSystemType.String);
			}
		} 
		
		public esQueryItem LastCacheRefreshUtc
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListSage50CanadaMetadata.ColumnNames.LastCacheRefreshUtc, esSystemType.DateTime);
			}
		} 
	}
}
