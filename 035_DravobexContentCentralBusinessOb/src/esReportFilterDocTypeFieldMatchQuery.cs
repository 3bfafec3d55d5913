/*
 * Abstract dynamic-query base for ReportFilterDocTypeFieldMatch. It reports the shared metadata
 * from ReportFilterDocTypeFieldMatchMetadata.Meta() and offers one query item per column, each
 * tagged with its system type, so expressions such as query.Id == id can be passed to Where.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportFilterDocTypeFieldMatchQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return ReportFilterDocTypeFieldMatchMetadata.Meta();
			}
		}	
		
		
		
		/// <summary>
		/// Every access builds a new esQueryItem bound to this query, so no item is shared between
		/// queries.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ReportFilterDocTypeFieldMatchMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem ReportFilterDocTypeFieldId
		{
			get
			{
				return new esQueryItem(this, ReportFilterDocTypeFieldMatchMetadata.ColumnNames.ReportFilterDocTypeFieldId, esSystemType.Guid);
			}
		}
		
		public esQueryItem MatchType
		{
			get
			{
				return new esQueryItem(this, ReportFilterDocTypeFieldMatchMetadata.ColumnNames.MatchType, esSystemType.String);
			}
		}
		
		public esQueryItem MatchValue
		{
			get
			{
				return new esQueryItem(this, ReportFilterDocTypeFieldMatchMetadata.ColumnNames.MatchValue, esSystemType.String);
			}
		}
		
		public esQueryItem MatchValue2
		{
			get
			{
				return new esQueryItem(this, ReportFilterDocTypeFieldMatchMetadata.ColumnNames.MatchValue2, esSystemType.String);
			}
		}
		
		public esQueryItem ItemOrder
		{
			get
			{
				return new esQueryItem(this, ReportFilterDocTypeFieldMatchMetadata.ColumnNames.ItemOrder, esSystemType.Int32);
			}
		}
	}
}
