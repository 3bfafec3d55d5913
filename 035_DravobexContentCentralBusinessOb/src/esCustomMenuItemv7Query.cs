/*
 * Abstract dynamic query over the CustomMenuItemv7 table, which takes its metadata from the shared
 * CustomMenuItemv7Metadata instance. Each property builds a new esQueryItem from a column name and
 * its system type, for use in conditions such as query.Id == id in esCustomMenuItemv7.
 */
using System;
using System.Data.SqlClient;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCustomMenuItemv7Query : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return CustomMenuItemv7Metadata.Meta(); }
		}
				
		/// <summary>
		/// Each read creates a new item, and the Guid type tells the query how to treat comparison
		/// values.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, CustomMenuItemv7Metadata.ColumnNames.Id, esSystemType.Guid); }
		} 
				
		public esQueryItem Title
		{
			get { return new esQueryItem(this, CustomMenuItemv7Metadata.ColumnNames.Title, esSystemType.String); }
		} 
				
		public esQueryItem ParentMenu
		{
			get { return new esQueryItem(this, CustomMenuItemv7Metadata.ColumnNames.ParentMenu, esSystemType.String); }
		} 
				
		public esQueryItem SubMenuPath
		{
			get { return new esQueryItem(this, CustomMenuItemv7Metadata.ColumnNames.SubMenuPath, esSystemType.String); }
		} 
				
		public esQueryItem Type
		{
			get { return new esQueryItem(this, CustomMenuItemv7Metadata.ColumnNames.Type, esSystemType.String); }
		} 
				
		public esQueryItem Enabled
		{
			get { return new esQueryItem(this, CustomMenuItemv7Metadata.ColumnNames.Enabled, esSystemType.Boolean); }
		} 
				
		public esQueryItem XmlKeyValuePairs
		{
			get { return new esQueryItem(this, CustomMenuItemv7Metadata.ColumnNames.XmlKeyValuePairs, esSystemType.String); }
		} 		
	
	}
}
