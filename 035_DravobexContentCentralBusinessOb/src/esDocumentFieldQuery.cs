/*
 * Supplies the column items used to build dynamic queries over DocumentField. Meta points the
 * query at DocumentFieldMetadata, and each expression-bodied property creates an esQueryItem that
 * names one column and its system type, for use in Where expressions such as query.Id == id.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentFieldQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return DocumentFieldMetadata.Meta();
			}
		}
			
		/// <summary>
		/// A new item is built on every read, so two reads give two separate objects for the same
		/// column.
		/// </summary>
		public esQueryItem Id => new esQueryItem(this, "Id", esSystemType.Guid);

		public esQueryItem DocumentId => new esQueryItem(this, "DocumentId", esSystemType.Guid);

		public esQueryItem IndexFieldText => new esQueryItem(this, "IndexFieldText", esSystemType.String);

		public esQueryItem MemoFieldText => new esQueryItem(this, "MemoFieldText", esSystemType.String);

		public esQueryItem DocTypeFieldId => new esQueryItem(this, "DocTypeFieldId", esSystemType.Guid);

		public esQueryItem IndexFieldNumeric => new esQueryItem(this, "IndexFieldNumeric", esSystemType.Decimal);

		public esQueryItem IndexFieldDate => new esQueryItem(this, "IndexFieldDate", esSystemType.DateTime);

		public esQueryItem ModifiedUtc => new esQueryItem(this, "ModifiedUtc", esSystemType.DateTime);

		public esQueryItem LineItems => new esQueryItem(this, "LineItems", esSystemType.String);

		public esQueryItem IndexFieldTextHash => new esQueryItem(this, "IndexFieldTextHash", esSystemType.Int32);

		public esQueryItem MemoFieldTextHash => new esQueryItem(this, "MemoFieldTextHash", esSystemType.Int32);

		
	}
}
