/*
 * Typed query over the SavedSearch table. Meta hands the shared SavedSearchMetadata to the query
 * base. Each column property returns a query item tied to this query, named by the column constant
 * and typed to match the column metadata.
 */
using System;
using System.Data.SqlClient;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esSavedSearchQuery : EntitySpaces.Interfaces.esDynamicQuery
	{

		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return SavedSearchMetadata.Meta(); }
		}

		/// <summary>
		/// A new item is made on every access, so expressions such as query.SearchId == id each use
		/// their own item.
		/// </summary>
		public EntitySpaces.Interfaces.esQueryItem SearchId
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, SavedSearchMetadata.ColumnNames.SearchId, EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem Owner
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, SavedSearchMetadata.ColumnNames.Owner, EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem SearchParameters
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, SavedSearchMetadata.ColumnNames.SearchParameters, EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem IsPublic
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, SavedSearchMetadata.ColumnNames.IsPublic, EntitySpaces.Interfaces.esSystemType.Boolean); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem Title
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, SavedSearchMetadata.ColumnNames.Title, EntitySpaces.Interfaces.esSystemType.String); }
		} 

	}
}
