/*
 * Provides the abstract dynamic-query base for the PostScanDocumentField table. Meta supplies the
 * shared PostScanDocumentFieldMetadata instance. Each column property returns a new esQueryItem
 * bound to this query and to the column's name and type, and these items are used to build
 * conditions. LoadByPrimaryKeyDynamic, for example, uses query.Id == id.
 */
using System;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPostScanDocumentFieldQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return PostScanDocumentFieldMetadata.Meta();
			}
		}		
				
		public esQueryItem Id
		{
			// A new item is created on every access, so separate uses of Id in one expression are
			// separate objects.
			get { return new esQueryItem(this, PostScanDocumentFieldMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 

		public esQueryItem PostScanDocumentId
		{
			get { return new esQueryItem(this, PostScanDocumentFieldMetadata.ColumnNames.PostScanDocumentId, esSystemType.Guid); }
		} 

		public esQueryItem FieldText
		{
			get { return new esQueryItem(this, PostScanDocumentFieldMetadata.ColumnNames.FieldText, esSystemType.String); }
		} 

		public esQueryItem DocTypeFieldId
		{
			get { return new esQueryItem(this, PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid); }
		} 

		public esQueryItem FieldNumeric
		{
			get { return new esQueryItem(this, PostScanDocumentFieldMetadata.ColumnNames.FieldNumeric, esSystemType.Decimal); }
		} 

		public esQueryItem FieldDate
		{
			get { return new esQueryItem(this, PostScanDocumentFieldMetadata.ColumnNames.FieldDate, esSystemType.DateTime); }
		} 

		public esQueryItem ModifiedUtc
		{
			get { return new esQueryItem(this, PostScanDocumentFieldMetadata.ColumnNames.ModifiedUtc, esSystemType.DateTime); }
		} 

		public esQueryItem LineItems
		{
			get { return new esQueryItem(this, PostScanDocumentFieldMetadata.ColumnNames.LineItems, esSystemType.String); }
		} 
	}
}
