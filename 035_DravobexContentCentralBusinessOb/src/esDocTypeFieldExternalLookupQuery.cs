/*
 * Base dynamic query for doc-type external lookup rows, taking its column metadata from
 * DocTypeFieldExternalLookupMetadata. Each column property builds a new esQueryItem bound to this
 * query, the column name and the column's system type. Callers combine these items into
 * conditions, such as query.Id == id in the entity's primary-key load. The constructor is
 * protected, so only derived query classes create instances.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldExternalLookupQuery : esDynamicQuery
	{
		/// <summary>
		/// Reads the metadata from DocTypeFieldExternalLookupMetadata.Meta() on every access.
		/// </summary>
		protected override IMetadata Meta
		{
			get { return DocTypeFieldExternalLookupMetadata.Meta(); }
		}
		
		
		/// <summary>
		/// Each access returns a new item, so two reads of Id give separate objects that refer to
		/// the same column. The Guid tag matches the nullable Guid type of the entity's Id
		/// property.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, DocTypeFieldExternalLookupMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem ExternalDataSourceId
		{
			get { return new esQueryItem(this, DocTypeFieldExternalLookupMetadata.ColumnNames.ExternalDataSourceId, esSystemType.Guid); }
		} 
		
		public esQueryItem ExternalTableSchema
		{
			get { return new esQueryItem(this, DocTypeFieldExternalLookupMetadata.ColumnNames.ExternalTableSchema, esSystemType.String); }
		} 
		
		public esQueryItem ExternalTableName
		{
			get { return new esQueryItem(this, DocTypeFieldExternalLookupMetadata.ColumnNames.ExternalTableName, esSystemType.String); }
		} 
		
		public esQueryItem Enabled
		{
			get { return new esQueryItem(this, DocTypeFieldExternalLookupMetadata.ColumnNames.Enabled, esSystemType.Boolean); }
		} 
		
		public esQueryItem ItemOrder
		{
			get { return new esQueryItem(this, DocTypeFieldExternalLookupMetadata.ColumnNames.ItemOrder, esSystemType.Int32); }
		} 
		
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, DocTypeFieldExternalLookupMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
		} 
		
		public esQueryItem WorkflowOnly
		{
			get { return new esQueryItem(this, DocTypeFieldExternalLookupMetadata.ColumnNames.WorkflowOnly, esSystemType.Boolean); }
		} 
		
		public esQueryItem MaxResults
		{
			get { return new esQueryItem(this, DocTypeFieldExternalLookupMetadata.ColumnNames.MaxResults, esSystemType.Int32); }
		} 
		
		public esQueryItem OverwriteFieldDataInsideUI
		{
			get { return new esQueryItem(this, DocTypeFieldExternalLookupMetadata.ColumnNames.OverwriteFieldDataInsideUI, esSystemType.Boolean); }
		} 
		
		public esQueryItem OverwriteFieldDataOutsideUI
		{
			get { return new esQueryItem(this, DocTypeFieldExternalLookupMetadata.ColumnNames.OverwriteFieldDataOutsideUI, esSystemType.Boolean); }
		} 
		
		public esQueryItem DataSourceSpecific
		{
			get { return new esQueryItem(this, DocTypeFieldExternalLookupMetadata.ColumnNames.DataSourceSpecific, esSystemType.String); }
		} 
		
		/// <summary>
		/// Protected, so the query can only be created through a subclass.
		/// </summary>
		protected esDocTypeFieldExternalLookupQuery()
		{
		}
	}
}
