/*
 * Abstract dynamic-query base for ReportFilterSystemField. It takes its metadata from
 * ReportFilterSystemFieldMetadata.Meta() and exposes one typed query item for each of the four
 * columns, for use in Where clauses such as the primary-key load.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportFilterSystemFieldQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return ReportFilterSystemFieldMetadata.Meta();
			}
		}	
		
		
		
		/// <summary>
		/// Built fresh on each access and bound to this query instance.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ReportFilterSystemFieldMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem ReportTemplateId
		{
			get
			{
				return new esQueryItem(this, ReportFilterSystemFieldMetadata.ColumnNames.ReportTemplateId, esSystemType.Guid);
			}
		}
		
		public esQueryItem DataType
		{
			get
			{
				return new esQueryItem(this, ReportFilterSystemFieldMetadata.ColumnNames.DataType, esSystemType.String);
			}
		}
		
		public esQueryItem SystemFieldKey
		{
			get
			{
				return new esQueryItem(this, ReportFilterSystemFieldMetadata.ColumnNames.SystemFieldKey, esSystemType.String);
			}
		}
	}
}
