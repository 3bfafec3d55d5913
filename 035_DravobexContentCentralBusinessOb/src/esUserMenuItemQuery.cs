/*
 * Dynamic query over the UserMenuItem table. Meta hands the shared UserMenuItemMetadata instance
 * to the base query. Each property builds a fresh esQueryItem bound to this query with the
 * column's name and type, for use in expressions such as query.Id == id in esUserMenuItem.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserMenuItemQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return UserMenuItemMetadata.Meta(); }
		}
		
		/// <summary>
		/// A new item is created on every access, so nothing is cached between uses.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, UserMenuItemMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem UserMenuType
		{
			get { return new esQueryItem(this, UserMenuItemMetadata.ColumnNames.UserMenuType, esSystemType.String); }
		} 
		
		public esQueryItem UserMenuItemType
		{
			get { return new esQueryItem(this, UserMenuItemMetadata.ColumnNames.UserMenuItemType, esSystemType.String); }
		} 
		
		public esQueryItem Index
		{
			get { return new esQueryItem(this, UserMenuItemMetadata.ColumnNames.Index, esSystemType.Int32); }
		} 
		
		public esQueryItem Enabled
		{
			get { return new esQueryItem(this, UserMenuItemMetadata.ColumnNames.Enabled, esSystemType.Boolean); }
		} 
		
		public esQueryItem CustomMenuItemId
		{
			get { return new esQueryItem(this, UserMenuItemMetadata.ColumnNames.CustomMenuItemId, esSystemType.Guid); }
		} 
		
		public esQueryItem SubMenuPath
		{
			get { return new esQueryItem(this, UserMenuItemMetadata.ColumnNames.SubMenuPath, esSystemType.String); }
		} 
	
	}
}
