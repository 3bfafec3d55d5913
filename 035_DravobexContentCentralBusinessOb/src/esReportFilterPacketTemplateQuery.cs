/*
 * Query base for the ReportFilterPacketTemplate table. Meta returns the shared metadata instance,
 * and each property returns a new esQueryItem for a Guid column named through
 * ReportFilterPacketTemplateMetadata.ColumnNames, so column names come from one place.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportFilterPacketTemplateQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return ReportFilterPacketTemplateMetadata.Meta(); }
		}
	
		public esQueryItem Id
		{
			get { return new esQueryItem(this, ReportFilterPacketTemplateMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem ReportTemplateId
		{
			get { return new esQueryItem(this, ReportFilterPacketTemplateMetadata.ColumnNames.ReportTemplateId, esSystemType.Guid); }
		}
		
		public esQueryItem PacketTemplateId
		{
			get { return new esQueryItem(this, ReportFilterPacketTemplateMetadata.ColumnNames.PacketTemplateId, esSystemType.Guid); }
		}
	}
}
