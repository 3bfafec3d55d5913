/*
 * Query base for UserMenuItemv7. Each property returns a new esQueryItem bound to this query, a
 * metadata column name and its esSystemType, so callers can build filters such as query.Id == id
 * in esUserMenuItemv7.
 */
using System;
using System.Data.Common;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserMenuItemv7Query : esDynamicQuery
	{
	    /// <summary>
	    /// Every query shares the single metadata instance from UserMenuItemv7Metadata.Meta(),
	    /// which supplies its column and provider information.
	    /// </summary>
	    override protected IMetadata Meta
	    {
            get { return UserMenuItemv7Metadata.Meta(); }
	    }    
		
		#region QueryItem Properties
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, UserMenuItemv7Metadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem UserMenuType
		{
			get { return new esQueryItem(this, UserMenuItemv7Metadata.ColumnNames.UserMenuType, esSystemType.String); }
		} 
		
		public esQueryItem UserMenuItemType
		{
			get { return new esQueryItem(this, UserMenuItemv7Metadata.ColumnNames.UserMenuItemType, esSystemType.String); }
		} 
		
		public esQueryItem Index
		{
			get { return new esQueryItem(this, UserMenuItemv7Metadata.ColumnNames.Index, esSystemType.Int32); }
		} 
		
		public esQueryItem Enabled
		{
			get { return new esQueryItem(this, UserMenuItemv7Metadata.ColumnNames.Enabled, esSystemType.Boolean); }
		} 
		
		public esQueryItem CustomMenuItemv7Id
		{
			get { return new esQueryItem(this, UserMenuItemv7Metadata.ColumnNames.CustomMenuItemv7Id, esSystemType.Guid); }
		} 
		
		public esQueryItem SubMenuPath
		{
			get { return new esQueryItem(this, UserMenuItemv7Metadata.ColumnNames.SubMenuPath, esSystemType.String); }
		} 
		
		#endregion
		
	}



}
