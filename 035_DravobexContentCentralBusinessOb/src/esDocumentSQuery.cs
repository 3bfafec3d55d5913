using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
		/// <summary>
		/// Represents the DynamicQuery class that will return a typed collection object.
		/// This object is used along with the DynamicQuery API to perform advanced queries to return
		/// multiple instances of esDocumentS objects.
		/// </summary>
		/// <remarks>
		/// This sample usage of this object is as follows:
		///		
		///		esDocumentSCollection obj = new esDocumentSCollection();
		///		esDocumentSQuery query = obj.GetDynamicQuery();
		///		
		///		query.es.Top = -1;	// We want the whole result set
		///		query.es.Distinct = true;	// We only want unique records.
		///
		///		// Build a complex query where columns are manipulated using methods
		///		query.Select(query.Column1.Count().As("Column1Sum"));
		///		query.Select(query.Columns3, query.Column5);
		///		query.InnerJoin(query.esDocument).On(query.Column3 == query.esDocument.PrimaryKey);
		///		query.Where((query.Column4 == 10) && (query.Column5 > 4 || query.Column6 < 77));
		///		query.GroupBy(query.Column4);
		///		query.OrderBy(query.Column5.Descending, query.Column6.Ascending);
		///		query.es.CountAll = true;
		///		
		///		// You can Load the collection
		///		obj.Load(query);
		/// 
		///		// You can get a row count only
		///		int count = query.es.RowCount;                               
		///		
		/// </remarks>
		/// <code>
		/// esDocumentSCollection coll = new esDocumentSCollection();
		/// 
		/// esDocumentSQuery query = coll.GetDynamicQuery();
		/// 
		/// // Complex "where" clause example...
		/// query.Where((query.Column2 != 6 && query.Column3 < 12 ) || query.Column4 == "Something");
		/// 
		/// coll.Load(query);                       
		/// //or
		/// DataTable table = query.LoadDataTable();
		/// </code>
	[Serializable]
	abstract public class esDocumentSQuery : esDynamicQuery
	{
		/// <summary>
		/// Protected because only generated subclasses create this query.
		/// </summary>
		protected esDocumentSQuery()
		{
		}
			
		#region esQueryItem

		/// <summary>
		/// Column names and types for every query item below come from this metadata.
		/// </summary>
		override protected EntitySpaces.Interfaces.IMetadata Meta { get { return DocumentSMetadata.Meta(); } }

		/// <summary>
		/// Each property read returns a new query item bound to this query. Items from one query
		/// should not be mixed into another query's clauses.
		/// </summary>
		public esQueryItem DocumentId
		{
			// The system type tag must match the entity property's type. Guid, DateTime, Int64 and
			// Int32 are used here, mirroring the typed properties on esDocumentS.
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.DocumentId, EntitySpaces.Interfaces.esSystemType.Guid ); }
		} 
		
		public esQueryItem DocCreatedUtc
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.DocCreatedUtc, EntitySpaces.Interfaces.esSystemType.DateTime ); }
		} 
		
		public esQueryItem DocFolder
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.DocFolder, EntitySpaces.Interfaces.esSystemType.String ); }
		} 
		
		public esQueryItem CurrentBaseName
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.CurrentBaseName, EntitySpaces.Interfaces.esSystemType.String ); }
		} 
		
		public esQueryItem CurrentDocName
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.CurrentDocName, EntitySpaces.Interfaces.esSystemType.String ); }
		} 
		
		public esQueryItem CurrentFileSize
		{
			// Int64 here pairs with the Int64 CurrentFileSize property. Changing one without the
			// other breaks typed comparisons.
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.CurrentFileSize, EntitySpaces.Interfaces.esSystemType.Int64 ); }
		} 
		
		public esQueryItem CreatedByUserId
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.CreatedByUserId, EntitySpaces.Interfaces.esSystemType.Guid ); }
		} 
		
		public esQueryItem CreatedByDomainUserName
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.CreatedByDomainUserName, EntitySpaces.Interfaces.esSystemType.String ); }
		} 
		
		public esQueryItem CatalogId
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.CatalogId, EntitySpaces.Interfaces.esSystemType.Guid ); }
		} 
		
		public esQueryItem CatalogName
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.CatalogName, EntitySpaces.Interfaces.esSystemType.String ); }
		} 
		
		public esQueryItem DocTypeId
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.DocTypeId, EntitySpaces.Interfaces.esSystemType.Guid ); }
		} 
		
		public esQueryItem DocTypeName
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.DocTypeName, EntitySpaces.Interfaces.esSystemType.String ); }
		} 
		
		public esQueryItem CurrentDocumentVersionId
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.CurrentDocumentVersionId, EntitySpaces.Interfaces.esSystemType.Guid ); }
		} 
		
		public esQueryItem CurrentDocVersionCreatedUtc
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.CurrentDocVersionCreatedUtc, EntitySpaces.Interfaces.esSystemType.DateTime ); }
		} 
		
		public esQueryItem CurrentVersionMajor
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.CurrentVersionMajor, EntitySpaces.Interfaces.esSystemType.Int32 ); }
		} 
		
		public esQueryItem CurrentDomainUserName
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.CurrentDomainUserName, EntitySpaces.Interfaces.esSystemType.String ); }
		} 
		
		public esQueryItem CurrentPagesCaptured
		{
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.CurrentPagesCaptured, EntitySpaces.Interfaces.esSystemType.Int32 ); }
		} 
		
		public esQueryItem DocFolderHash
		{
			// Int32, like CurrentVersionMajor and CurrentPagesCaptured. Values outside the Int32
			// range cannot be compared through this item.
			get	{ return new esQueryItem(this, DocumentSMetadata.ColumnNames.DocFolderHash, EntitySpaces.Interfaces.esSystemType.Int32 ); }
		} 
		#endregion
	}
}
