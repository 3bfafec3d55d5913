/*
 * Builds typed column references for dynamic queries against the DocTypeFieldExternalLookupItem
 * table. Each property getter returns a new esQueryItem carrying the column name from
 * DocTypeFieldExternalLookupItemMetadata and its esSystemType. Callers combine these items into
 * conditions such as query.Id == id, as in the entity's primary-key load.
 */
using System;
using System.Data.Common;

using EntitySpaces.Interfaces;
		
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldExternalLookupItemQuery : esDynamicQuery
	{
		/// <summary>
		/// Supplies the table metadata that the base esDynamicQuery uses for this table's columns.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return DocTypeFieldExternalLookupItemMetadata.Meta();
			}	
		}	
			
		/// <summary>
		/// A new item is created on every access, so repeated reads give separate objects, each
		/// bound to this query.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupItemMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem DocTypeFieldExternalLookupId
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupItemMetadata.ColumnNames.DocTypeFieldExternalLookupId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ExternalColumn
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupItemMetadata.ColumnNames.ExternalColumn, esSystemType.String);
			}
		} 
		
		public esQueryItem Type
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupItemMetadata.ColumnNames.Type, esSystemType.String);
			}
		} 
		
		public esQueryItem DocTypeFieldId
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupItemMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem StaticValue
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupItemMetadata.ColumnNames.StaticValue, esSystemType.String);
			}
		} 
		
		public esQueryItem NewGroup
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupItemMetadata.ColumnNames.NewGroup, esSystemType.Int32);
			}
		} 
		
		public esQueryItem IgnoreEmptyFields
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupItemMetadata.ColumnNames.IgnoreEmptyFields, esSystemType.Boolean);
			}
		} 
		
		/// <summary>
		/// Despite its name, this column is typed as esSystemType.String, matching the string-typed
		/// Boolean entity property.
		/// </summary>
		public esQueryItem Boolean
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupItemMetadata.ColumnNames.Boolean, esSystemType.String);
			}
		} 
		
		public esQueryItem Operator
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupItemMetadata.ColumnNames.Operator, esSystemType.String);
			}
		} 
		
		public esQueryItem Group
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupItemMetadata.ColumnNames.Group, esSystemType.Int32);
			}
		} 
		
		public esQueryItem ItemOrder
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupItemMetadata.ColumnNames.ItemOrder, esSystemType.Int32);
			}
		} 
		
		public esQueryItem SimilarityThreshold
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldExternalLookupItemMetadata.ColumnNames.SimilarityThreshold, esSystemType.Decimal);
			}
		} 
		
	}

}
