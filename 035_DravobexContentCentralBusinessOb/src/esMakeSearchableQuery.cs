/*
 * Abstract dynamic-query base for the MakeSearchable table. Its metadata comes from the shared
 * MakeSearchableMetadata instance, which supplies the table and provider details when the
 * framework builds SQL. Each column property returns a new esQueryItem bound to this query,
 * holding the column name and its system type. Callers combine these items into conditions, as
 * LoadByPrimaryKeyDynamic does with q.Where(q.Id == id), and then load the query.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esMakeSearchableQuery : esDynamicQuery
	{
		/// <summary>
		/// Every query of this type shares the single metadata instance returned by Meta().
		/// </summary>
		override protected IMetadata Meta
		{
			get { return MakeSearchableMetadata.Meta(); }
		}
		
	
		/// <summary>
		/// A new item is built on each access, so a condition holds its own item and does not share
		/// state with other conditions.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, MakeSearchableMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 

		public esQueryItem UserId
		{
			get { return new esQueryItem(this, MakeSearchableMetadata.ColumnNames.UserId, esSystemType.Guid); }
		} 
		
		public esQueryItem ExistingDocumentId
		{
			get { return new esQueryItem(this, MakeSearchableMetadata.ColumnNames.ExistingDocumentId, esSystemType.Guid); }
		} 

		public esQueryItem ElectronicCaptureDocumentName
		{
			get { return new esQueryItem(this, MakeSearchableMetadata.ColumnNames.ElectronicCaptureDocumentName, esSystemType.String); }
		} 

		public esQueryItem ElectronicCaptureDocument
		{
			// Typed as ByteArray, matching the document bytes stored by the entity.
			get { return new esQueryItem(this, MakeSearchableMetadata.ColumnNames.ElectronicCaptureDocument, esSystemType.ByteArray); }
		} 

		public esQueryItem FieldsXml
		{
			get { return new esQueryItem(this, MakeSearchableMetadata.ColumnNames.FieldsXml, esSystemType.String); }
		} 

		public esQueryItem MakeSearchableAction
		{
			get { return new esQueryItem(this, MakeSearchableMetadata.ColumnNames.MakeSearchableAction, esSystemType.String); }
		} 

		/// <summary>
		/// DateTime type, so comparisons against this item are made on date values rather than
		/// text.
		/// </summary>
		public esQueryItem CreatedUtc
		{
			get { return new esQueryItem(this, MakeSearchableMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime); }
		} 

		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, MakeSearchableMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
		} 

		public esQueryItem ApprovalProcessesXml
		{
			get { return new esQueryItem(this, MakeSearchableMetadata.ColumnNames.ApprovalProcessesXml, esSystemType.String); }
		} 

		public esQueryItem CodingTime
		{
			get { return new esQueryItem(this, MakeSearchableMetadata.ColumnNames.CodingTime, esSystemType.String); }
		} 

		public esQueryItem QueueType
		{
			get { return new esQueryItem(this, MakeSearchableMetadata.ColumnNames.QueueType, esSystemType.String); }
		} 
	
	}
}
