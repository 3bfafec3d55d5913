/*
 * Supplies query items for the table's five columns so dynamic queries can filter and select on
 * them, with column names and types taken from the shared metadata.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldListQuickBooksDesktopQuery : esDynamicQuery
	{
	    /// <summary>
	    /// Every query reads the one metadata instance returned by Meta().
	    /// </summary>
	    override protected IMetadata Meta
		{
            get { return DocTypeFieldListQuickBooksDesktopMetadata.Meta(); }
		}

		#region QueryItem
		
		/// <summary>
		/// Each access creates a new item bound to this query, and comparing it, as in query.Id ==
		/// id, forms the condition that LoadByPrimaryKeyDynamic passes to Where.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem IntegrationApplicationId
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.IntegrationApplicationId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ResourceType
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.ResourceType, esSystemType.String);
			}
		} 
		
		public esQueryItem ResourceField
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.ResourceField, esSystemType.String);
			}
		} 
		
		public esQueryItem LastCacheRefreshUtc
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.LastCacheRefreshUtc, esSystemType.DateTime);
			}
		} 
		
		#endregion
		
	}
}
