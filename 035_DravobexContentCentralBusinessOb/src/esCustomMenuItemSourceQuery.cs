/*
 * Defines the query columns for the CustomMenuItemSource table. Each property hands out a query
 * item tied to one column name and its system type, for building conditions such as query.Id ==
 * id. The Meta override gives the query the shared CustomMenuItemSourceMetadata instance.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esCustomMenuItemSourceQuery : esDynamicQuery
	{
		/// <summary>
		/// Hands the query the shared metadata instance from CustomMenuItemSourceMetadata.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return CustomMenuItemSourceMetadata.Meta();
			}
		}	
		
		
		
		/// <summary>
		/// Each read returns a new esQueryItem. The column name and esSystemType match the metadata
		/// entry for that column.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemSourceMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem CustomMenuItemId
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemSourceMetadata.ColumnNames.CustomMenuItemId, esSystemType.Guid);
			}
		}
		
		public esQueryItem Type
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemSourceMetadata.ColumnNames.Type, esSystemType.String);
			}
		}
		
		public esQueryItem StaticValue
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemSourceMetadata.ColumnNames.StaticValue, esSystemType.String);
			}
		}
		
		public esQueryItem DocTypeFieldName
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemSourceMetadata.ColumnNames.DocTypeFieldName, esSystemType.String);
			}
		}
		
		public esQueryItem SystemFieldKey
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemSourceMetadata.ColumnNames.SystemFieldKey, esSystemType.String);
			}
		}
		
		public esQueryItem UrlEncoded
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemSourceMetadata.ColumnNames.UrlEncoded, esSystemType.Boolean);
			}
		}
		
		public esQueryItem ItemOrder
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemSourceMetadata.ColumnNames.ItemOrder, esSystemType.Int32);
			}
		}
		
		public esQueryItem ExternalApplicationId
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemSourceMetadata.ColumnNames.ExternalApplicationId, esSystemType.Guid);
			}
		}
		
	}
}
