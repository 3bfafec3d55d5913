/*
 * Abstract dynamic query base for the ReportFilterWorkQueueArrivalMatch table. Meta supplies the
 * shared column metadata, and each column property returns an esQueryItem bound to this query with
 * the column's name and system type. Filters such as query.Where(query.Id == id) are built from
 * these items.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
	abstract public class esReportFilterWorkQueueArrivalMatchQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return ReportFilterWorkQueueArrivalMatchMetadata.Meta();
			}
		}	
			    
		/// <summary>
		/// A fresh item is created on every access; nothing is cached on the query.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem ReportFilterWorkQueueArrivalId
		{
			get
			{
				return new esQueryItem(this, ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.ReportFilterWorkQueueArrivalId, esSystemType.Guid);
			}
		}
		
		public esQueryItem MatchType
		{
			get
			{
				return new esQueryItem(this, ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.MatchType, esSystemType.String);
			}
		}
		
		public esQueryItem MatchValue
		{
			get
			{
				return new esQueryItem(this, ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.MatchValue, esSystemType.String);
			}
		}
		
		public esQueryItem MatchValue2
		{
			get
			{
				return new esQueryItem(this, ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.MatchValue2, esSystemType.String);
			}
		}
		
		/// <summary>
		/// Typed Int32, the one numeric column among the Guid and text columns.
		/// </summary>
		public esQueryItem ItemOrder
		{
			get
			{
				return new esQueryItem(this, ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.ItemOrder, esSystemType.Int32);
			}
		}
		
	}
}
