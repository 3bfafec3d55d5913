/*
 * The query-side view of the ReportFilterSystemFieldMatch table. Meta returns the shared metadata
 * instance, and each column property builds a new esQueryItem bound to this query with the column
 * name and type. Callers combine these items into conditions such as query.Id == id.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;
using System.Data.Common;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportFilterSystemFieldMatchQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return ReportFilterSystemFieldMatchMetadata.Meta(); }
		}
		
		/// <summary>
		/// Each read builds a new item, so two reads give two separate objects tied to the same
		/// query and column.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, ReportFilterSystemFieldMatchMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem ReportFilterSystemFieldId
		{
			get { return new esQueryItem(this, ReportFilterSystemFieldMatchMetadata.ColumnNames.ReportFilterSystemFieldId, esSystemType.Guid); }
		} 
		
		public esQueryItem MatchType
		{
			get { return new esQueryItem(this, ReportFilterSystemFieldMatchMetadata.ColumnNames.MatchType, esSystemType.String); }
		} 
		
		public esQueryItem MatchValue
		{
			get { return new esQueryItem(this, ReportFilterSystemFieldMatchMetadata.ColumnNames.MatchValue, esSystemType.String); }
		} 
		
		public esQueryItem MatchValue2
		{
			get { return new esQueryItem(this, ReportFilterSystemFieldMatchMetadata.ColumnNames.MatchValue2, esSystemType.String); }
		} 
		
		public esQueryItem ItemOrder
		{
			get { return new esQueryItem(this, ReportFilterSystemFieldMatchMetadata.ColumnNames.ItemOrder, esSystemType.Int32); }
		} 
		
	}
}
