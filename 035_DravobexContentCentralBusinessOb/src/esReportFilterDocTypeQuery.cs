using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract typed query over the ReportFilterDocType columns. Metadata comes from ReportFilterDocTypeMetadata, and the
	/// column names and types below have to match it.
	/// </summary>
	[Serializable]
	public abstract class esReportFilterDocTypeQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return ReportFilterDocTypeMetadata.Meta(); }
		}
		
		public EntitySpaces.Interfaces.esQueryItem Id
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "Id", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem ReportTemplateId
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "ReportTemplateId", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem DocTypeId
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "DocTypeId", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		protected esReportFilterDocTypeQuery()
		{
		}
	}
}
