/*
 * Dynamic query over CatalogAdminMembership. Meta returns that metadata's shared instance, and
 * each property builds a new esQueryItem for one Guid column, used in conditions such as query.Id
 * == id.
 */
using System;
using EntitySpaces;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCatalogAdminMembershipQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return CatalogAdminMembershipMetadata.Meta();
			}
		}	

		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, CatalogAdminMembershipMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem CatalogId
		{
			get
			{
				return new esQueryItem(this, CatalogAdminMembershipMetadata.ColumnNames.CatalogId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, CatalogAdminMembershipMetadata.ColumnNames.UserId, esSystemType.Guid);
			}
		} 
		
	}
}
