using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract typed query over the ReportFilterDocTypeField columns. Metadata comes from ReportFilterDocTypeFieldMetadata, and the
	/// column names and types below have to match it.
	/// </summary>
	[Serializable]
	public abstract class esReportFilterDocTypeFieldQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return ReportFilterDocTypeFieldMetadata.Meta(); }
		}
		
		public EntitySpaces.Interfaces.esQueryItem Id
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "Id", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem ReportTemplateId
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "ReportTemplateId", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem DocTypeFieldId
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "DocTypeFieldId", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		protected esReportFilterDocTypeFieldQuery()
		{
		}
	}
}
