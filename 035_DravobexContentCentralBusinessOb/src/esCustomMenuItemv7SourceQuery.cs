/*
 * Builds dynamic queries against the CustomMenuItemv7Source columns. Each property returns a new
 * esQueryItem that carries a column name and its system type. Those items form conditions such as
 * query.Id == id in the entity's primary key load. Meta ties the query to the shared metadata
 * instance, so column names and types come from one place.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esCustomMenuItemv7SourceQuery : esDynamicQuery
	{
		/// <summary>
		/// Returns the shared metadata built when CustomMenuItemv7SourceMetadata is initialized.
		/// </summary>
		override protected IMetadata Meta
        {
            get { return CustomMenuItemv7SourceMetadata.Meta(); }
		}	
		
		/// <summary>
		/// Every access creates a new esQueryItem bound to this query, so reading a property twice
		/// yields two separate items.
		/// </summary>
		public esQueryItem Id
		{
			get { return  new esQueryItem(this, CustomMenuItemv7SourceMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem CustomMenuItemv7Id
		{
			get { return  new esQueryItem(this, CustomMenuItemv7SourceMetadata.ColumnNames.CustomMenuItemv7Id, esSystemType.Guid); }
		} 
		
		public esQueryItem Type
		{
			get { return  new esQueryItem(this, CustomMenuItemv7SourceMetadata.ColumnNames.Type, esSystemType.String); }
		} 
		
		public esQueryItem StaticValue
		{
			get { return  new esQueryItem(this, CustomMenuItemv7SourceMetadata.ColumnNames.StaticValue, esSystemType.String); }
		} 
		
		public esQueryItem DocTypeFieldName
		{
			get { return  new esQueryItem(this, CustomMenuItemv7SourceMetadata.ColumnNames.DocTypeFieldName, esSystemType.String); }
		} 
		
		public esQueryItem SystemFieldKey
		{
			get { return  new esQueryItem(this, CustomMenuItemv7SourceMetadata.ColumnNames.SystemFieldKey, esSystemType.String); }
		} 
		
		public esQueryItem UrlEncoded
		{
			get { return  new esQueryItem(this, CustomMenuItemv7SourceMetadata.ColumnNames.UrlEncoded, esSystemType.Boolean); }
		} 
		
		public esQueryItem ItemOrder
		{
			get { return  new esQueryItem(this, CustomMenuItemv7SourceMetadata.ColumnNames.ItemOrder, esSystemType.Int32); }
		} 
		
		public esQueryItem ExternalApplicationId
		{
			get { return  new esQueryItem(this, CustomMenuItemv7SourceMetadata.ColumnNames.ExternalApplicationId, esSystemType.Guid); }
		} 
		
	}
}
