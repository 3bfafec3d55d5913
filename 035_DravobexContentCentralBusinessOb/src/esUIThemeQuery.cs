/*
 * Exposes the three theme columns to dynamic queries: each property builds a fresh query item
 * bound to this query with its column name and type, and Meta returns the metadata.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUIThemeQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return UIThemeMetadata.Meta();
			}
		}

		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, UIThemeMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem Name
		{
			get
			{
				return new esQueryItem(this, UIThemeMetadata.ColumnNames.Name, esSystemType.String);
			}
		} 
		
		public esQueryItem Xml
		{
			get
			{
				return new esQueryItem(this, UIThemeMetadata.ColumnNames.Xml, esSystemType.String);
			}
		} 
		
	}
}
