/*
 * Abstract dynamic query over DocTypeDefaultUserSearchResultField. Its metadata comes from the
 * shared DocTypeDefaultUserSearchResultFieldMetadata instance. Each column property returns a new
 * esQueryItem bound to this query, carrying the column name and system type. These items are used
 * in conditions, as in query.Where(query.Id == id) in the entity's key load.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocTypeDefaultUserSearchResultFieldQuery : esDynamicQuery
	{

		override protected IMetadata Meta
		{   
			// Uses the shared instance created when the metadata type initializes.
			get { return DocTypeDefaultUserSearchResultFieldMetadata.Meta(); }
		}   
		
		public esQueryItem Id
		{
			// A fresh item is built on every access; the column name and type must match the
			// metadata class.
			get { return new esQueryItem(this, DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.UserId, esSystemType.Guid); }
		} 
		
		public esQueryItem FieldOrder
		{
			get { return new esQueryItem(this, DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.FieldOrder, esSystemType.Int32); }
		} 
		
		public esQueryItem SortIndex
		{
			get { return new esQueryItem(this, DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.SortIndex, esSystemType.Int32); }
		} 
		
		public esQueryItem SortOrder
		{
			get { return new esQueryItem(this, DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.SortOrder, esSystemType.String); }
		} 
		
		public esQueryItem FromAdmin
		{
			get { return new esQueryItem(this, DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.FromAdmin, esSystemType.Boolean); }
		} 
		
		public esQueryItem DocTypeFieldId
		{
			get { return new esQueryItem(this, DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid); }
		} 

	}
}
