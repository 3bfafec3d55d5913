/*
 * Abstract query base whose properties name columns for dynamic queries, as in the entity's
 * query.Where(query.Id == id). Each property returns a new esQueryItem bound to this query with a
 * column name and system type, so repeated reads give separate items. Meta gives the framework the
 * table description from DocTypeFieldExternalLookupSelectItemMetadata.Meta().
 */
using System;
using System.Data.SqlClient;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldExternalLookupSelectItemQuery : esDynamicQuery
	{

		/// <summary>
		/// Returns the same shared instance on every call, so every query of this type reads the
		/// same column descriptions.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return DocTypeFieldExternalLookupSelectItemMetadata.Meta();
			}
		}
		
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem DocTypeFieldExternalLookupId
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.DocTypeFieldExternalLookupId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem DestinationDocTypeFieldId
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.DestinationDocTypeFieldId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ExternalValueColumn
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.ExternalValueColumn, esSystemType.String);
			}
		} 
		
		/// <summary>
		/// ItemOrder is the only Int32 column; the three key columns are Guid, and
		/// ExternalValueColumn, Type and StaticValue are strings.
		/// </summary>
		public esQueryItem ItemOrder
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.ItemOrder, esSystemType.Int32);
			}
		} 
		
		public esQueryItem Type
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.Type, esSystemType.String);
			}
		} 
		
		public esQueryItem StaticValue
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.StaticValue, esSystemType.String);
			}
		} 
		
	}
}
