/*
 * Column handles for building EntitySpaces dynamic queries over the DocType table, with names and
 * column types matching the properties of esDocType. Each property returns a new esQueryItem bound
 * to this query, which comparisons such as query.Id == id turn into filter conditions, as
 * LoadByPrimaryKeyDynamic does.
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeQuery : esDynamicQuery
	{
		/// <summary>
		/// Column metadata comes from DocTypeMetadata.Meta(), the same metadata whose ColumnNames
		/// the entity reuses.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return DocTypeMetadata.Meta();
			}
		}
		
		#region QueryItem Properties
		/// <summary>
		/// Built fresh on each access, so separate reads give separate esQueryItem objects for the
		/// same column; the declared esSystemType sets the type the column is compared as.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, "Id", esSystemType.Guid);
			}
		} 
		
		public esQueryItem CatalogId
		{
			get
			{
				return new esQueryItem(this, "CatalogId", esSystemType.Guid);
			}
		} 
		
		public esQueryItem Name
		{
			get
			{
				return new esQueryItem(this, "Name", esSystemType.String);
			}
		} 
		
		public esQueryItem Description
		{
			get
			{
				return new esQueryItem(this, "Description", esSystemType.String);
			}
		} 
		
		public esQueryItem FolderBuildingEnabled
		{
			get
			{
				return new esQueryItem(this, "FolderBuildingEnabled", esSystemType.Boolean);
			}
		} 
		
		public esQueryItem FileBuildingEnabled
		{
			get
			{
				return new esQueryItem(this, "FileBuildingEnabled", esSystemType.Boolean);
			}
		} 
		
		public esQueryItem FolderEmptyFieldText
		{
			get
			{
				return new esQueryItem(this, "FolderEmptyFieldText", esSystemType.String);
			}
		} 
		
		public esQueryItem FolderFileBuilderInvalidChar
		{
			get
			{
				return new esQueryItem(this, "FolderFileBuilderInvalidChar", esSystemType.String);
			}
		} 
		
		public esQueryItem NonQCardUser
		{
			get
			{
				return new esQueryItem(this, "NonQCardUser", esSystemType.Guid);
			}
		} 
		
		public esQueryItem AllowUserToBypassFolderFileBuilding
		{
			get
			{
				return new esQueryItem(this, "AllowUserToBypassFolderFileBuilding", esSystemType.Boolean);
			}
		} 
		
		public esQueryItem EnableThumbnails
		{
			get
			{
				return new esQueryItem(this, "EnableThumbnails", esSystemType.Boolean);
			}
		} 
		
		public esQueryItem RequireReasonForAccessInSearchAndFolderBrowser
		{
			get
			{
				return new esQueryItem(this, "RequireReasonForAccessInSearchAndFolderBrowser", esSystemType.Boolean);
			}
		} 
		
		public esQueryItem AllowUserToBypassFolderFileBuildingForClipboardCut
		{
			get
			{
				return new esQueryItem(this, "AllowUserToBypassFolderFileBuildingForClipboardCut", esSystemType.Boolean);
			}
		} 
		
		#endregion
		
	}
}
