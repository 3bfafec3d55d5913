/*
 * Abstract dynamic query base for the ReportFilterWorkQueueArrival table. Meta returns the shared
 * ReportFilterWorkQueueArrivalMetadata instance, and each property builds a new esQueryItem naming
 * a column and its type for Where clauses, as LoadByPrimaryKeyDynamic does with Id.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
	abstract public class esReportFilterWorkQueueArrivalQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return ReportFilterWorkQueueArrivalMetadata.Meta();
			}
		}	
			    
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ReportFilterWorkQueueArrivalMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem ReportTemplateId
		{
			get
			{
				return new esQueryItem(this, ReportFilterWorkQueueArrivalMetadata.ColumnNames.ReportTemplateId, esSystemType.Guid);
			}
		}
		
		public esQueryItem WorkQueueArrivalKey
		{
			get
			{
				return new esQueryItem(this, ReportFilterWorkQueueArrivalMetadata.ColumnNames.WorkQueueArrivalKey, esSystemType.String);
			}
		}
		
	}
}
