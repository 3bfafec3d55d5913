/*
 * Describes the ReportTemplate columns for building dynamic queries. Each property returns an
 * esQueryItem that names a column and its system type, for use in Where clauses such as query.Id
 * == id. Meta supplies the table metadata that the base query works from.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract typed query over the ReportTemplate columns. Metadata comes from ReportTemplateMetadata, and the
	/// column names and types below have to match it.
	/// </summary>
	[Serializable]
	public abstract class esReportTemplateQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		/// <summary>
		/// Called on each access instead of cached in a field. Whatever ReportTemplateMetadata.Meta
		/// returns is used.
		/// </summary>
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return ReportTemplateMetadata.Meta(); }
		}
		
		/// <summary>
		/// Each read builds a new item bound to this query. Changing the name or type here changes
		/// the SQL built for that column.
		/// </summary>
		public EntitySpaces.Interfaces.esQueryItem Id
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "Id", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem Name
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "Name", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem Description
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "Description", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem Type
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "Type", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		/// <summary>
		/// Marked Boolean to match the nullable bool the entity uses for Enabled.
		/// CreateSegmentHeaders uses the same pairing.
		/// </summary>
		public EntitySpaces.Interfaces.esQueryItem Enabled
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "Enabled", EntitySpaces.Interfaces.esSystemType.Boolean); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem OutputFilename
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "OutputFilename", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem OutputFileType
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "OutputFileType", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem FileOutputMode
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "FileOutputMode", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem CreateSegmentHeaders
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "CreateSegmentHeaders", EntitySpaces.Interfaces.esSystemType.Boolean); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem LastFileName
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "LastFileName", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		/// <summary>
		/// Protected, so only derived concrete query classes can create instances.
		/// </summary>
		protected esReportTemplateQuery()
		{
		}
	}
}
