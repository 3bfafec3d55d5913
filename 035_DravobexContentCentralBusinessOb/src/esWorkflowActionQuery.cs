/*
 * Typed dynamic query for the WorkflowAction table. It takes its metadata from the shared
 * WorkflowActionMetadata instance and exposes one esQueryItem property per column, each built from
 * the ColumnNames constant and the esSystemType the metadata gives that column. Each getter
 * creates a new item bound to this query, so separate reads return distinct objects tied to the
 * same query.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data.SqlTypes;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esWorkflowActionQuery : esDynamicQuery
	{
		/// <summary>
		/// Returning Meta() makes every query share the single metadata instance, whose static
		/// initialization has already registered and built the esDefault provider map.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return WorkflowActionMetadata.Meta(); }
		}
		
		/// <summary>
		/// Id is the primary-key column, so an equality filter on it selects at most one row.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		/// <summary>
		/// The three string columns use esSystemType.String, matching their nvarchar type map
		/// entries.
		/// </summary>
		public esQueryItem Name
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.Name, esSystemType.String); }
		} 
		
		public esQueryItem Description
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.Description, esSystemType.String); }
		} 
		
		public esQueryItem Type
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.Type, esSystemType.String); }
		} 
		
		/// <summary>
		/// Global, GlobalForCatalogDocTypes, DisableUIEdit and HideFromDocTypeScope are the Boolean
		/// items, backed by bit columns that default to 0.
		/// </summary>
		public esQueryItem Global
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.Global, esSystemType.Boolean); }
		} 
		
		public esQueryItem GlobalForCatalogDocTypes
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.GlobalForCatalogDocTypes, esSystemType.Boolean); }
		} 
		
		/// <summary>
		/// Every Guid item except Id refers to a nullable column with no default, so rows may hold
		/// NULL in it.
		/// </summary>
		public esQueryItem CreatingDocTypeId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.CreatingDocTypeId, esSystemType.Guid); }
		} 
		
		public esQueryItem DisableUIEdit
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.DisableUIEdit, esSystemType.Boolean); }
		} 
		
		/// <summary>
		/// Xml is a String item over the nullable nvarchar column whose maximum length is
		/// 1073741823.
		/// </summary>
		public esQueryItem Xml
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.Xml, esSystemType.String); }
		} 
		
		public esQueryItem CatalogId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.CatalogId, esSystemType.Guid); }
		} 
		
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
		} 
		
		public esQueryItem DocumentFolderId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.DocumentFolderId, esSystemType.Guid); }
		} 
		
		public esQueryItem ApprovalProcessId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.ApprovalProcessId, esSystemType.Guid); }
		} 
		
		/// <summary>
		/// DocTypeFieldId, DocTypeFieldId2 and DocTypeFieldId3 are three separate nullable Guid
		/// columns, at ordinals 13 to 15.
		/// </summary>
		public esQueryItem DocTypeFieldId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid); }
		} 
		
		public esQueryItem DocTypeFieldId2
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.DocTypeFieldId2, esSystemType.Guid); }
		} 
		
		public esQueryItem DocTypeFieldId3
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.DocTypeFieldId3, esSystemType.Guid); }
		} 
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.UserId, esSystemType.Guid); }
		} 
		
		public esQueryItem WorkflowRuleId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.WorkflowRuleId, esSystemType.Guid); }
		} 
		
		public esQueryItem MessageTemplateId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.MessageTemplateId, esSystemType.Guid); }
		} 
		
		public esQueryItem NewCatalogId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.NewCatalogId, esSystemType.Guid); }
		} 
		
		public esQueryItem NewDocTypeId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.NewDocTypeId, esSystemType.Guid); }
		} 
		
		public esQueryItem ExternalApplicationId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.ExternalApplicationId, esSystemType.Guid); }
		} 
		
		public esQueryItem HideFromDocTypeScope
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.HideFromDocTypeScope, esSystemType.Boolean); }
		} 
		
		public esQueryItem ApprovalProcessMemberId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.ApprovalProcessMemberId, esSystemType.Guid); }
		} 
		
		public esQueryItem ApprovalProcessGroupId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.ApprovalProcessGroupId, esSystemType.Guid); }
		} 
		
		public esQueryItem PacketTemplateId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.PacketTemplateId, esSystemType.Guid); }
		} 
		
		public esQueryItem DocTypeFieldExternalLookupId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.DocTypeFieldExternalLookupId, esSystemType.Guid); }
		} 
		
		public esQueryItem ExportDataTemplateId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.ExportDataTemplateId, esSystemType.Guid); }
		} 
		
		public esQueryItem ReportTemplateId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.ReportTemplateId, esSystemType.Guid); }
		} 
		
		/// <summary>
		/// IntegrationApplicationId is the last column, at ordinal 29; a column added to the
		/// metadata gets no query item unless one is also added here.
		/// </summary>
		public esQueryItem IntegrationApplicationId
		{
			get { return new esQueryItem(this, WorkflowActionMetadata.ColumnNames.IntegrationApplicationId, esSystemType.Guid); }
		} 
	}
}
