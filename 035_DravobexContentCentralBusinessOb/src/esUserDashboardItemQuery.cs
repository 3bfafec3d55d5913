/*
 * Dynamic query base for UserDashboardItem rows. Meta supplies the shared
 * UserDashboardItemMetadata, and each column property builds a new esQueryItem tied to this query
 * with the column name and its type.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	[Serializable]
	abstract public class esUserDashboardItemQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get 
			{
				return UserDashboardItemMetadata.Meta();
				
			}
		}

		#region MyRegion

		/// <summary>
		/// Every access creates a new item; the entity's LoadByPrimaryKeyDynamic uses it as
		/// query.Id == id inside Where.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, UserDashboardItemMetadata.ColumnNames.Id, esSystemType.Guid); }
		}

		public esQueryItem UserId
		{
			get { return new esQueryItem(this, UserDashboardItemMetadata.ColumnNames.UserId, esSystemType.Guid); }
		}

		public esQueryItem DashboardItemType
		{
			get { return new esQueryItem(this, UserDashboardItemMetadata.ColumnNames.DashboardItemType, esSystemType.String); }
		}

		public esQueryItem Column
		{
			get { return new esQueryItem(this, UserDashboardItemMetadata.ColumnNames.Column, esSystemType.Int32); }
		}

		public esQueryItem ItemOrder
		{
			get { return new esQueryItem(this, UserDashboardItemMetadata.ColumnNames.ItemOrder, esSystemType.Int32); }
		}

		public esQueryItem Xml
		{
			get { return new esQueryItem(this, UserDashboardItemMetadata.ColumnNames.Xml, esSystemType.String); }
		}

		#endregion
	}
}
