/*
 * Abstract query base for CustomMenuItem. Its Meta returns the shared CustomMenuItemMetadata
 * instance, so every query uses that instance's columns and provider map. Each column property
 * builds a new esQueryItem with the column name and system type on every access; this is how
 * expressions such as query.Id == id in esCustomMenuItem name their column.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCustomMenuItemQuery : esDynamicQuery
	{
		protected esCustomMenuItemQuery()
		{
		}
		
		override protected IMetadata Meta
		{
			get
			{
				return CustomMenuItemMetadata.Meta();
			}
		}
		
		/// <summary>
		/// The system types here match the metadata: Guid for Id, Boolean for Enabled and String
		/// for the rest.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem Title
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemMetadata.ColumnNames.Title, esSystemType.String);
			}
		} 
		
		public esQueryItem ParentMenu
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemMetadata.ColumnNames.ParentMenu, esSystemType.String);
			}
		} 
		
		public esQueryItem SubMenuPath
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemMetadata.ColumnNames.SubMenuPath, esSystemType.String);
			}
		} 
		
		public esQueryItem Type
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemMetadata.ColumnNames.Type, esSystemType.String);
			}
		} 
		
		public esQueryItem Enabled
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemMetadata.ColumnNames.Enabled, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem XmlKeyValuePairs
		{
			get
			{
				return new esQueryItem(this, CustomMenuItemMetadata.ColumnNames.XmlKeyValuePairs, esSystemType.String);
			}
		} 
	}
}
