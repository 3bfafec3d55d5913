/*
 * Describes the columns of the grid-results field table for building EntitySpaces dynamic queries.
 * Meta points the query at CatalogGridResultsFieldMetadata. Each column property hands out an
 * esQueryItem carrying the query, the column name and its system type. Callers combine these into
 * filters such as query.Id == id before calling Load.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esCatalogGridResultsFieldQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		/// <summary>
		/// Supplies the column metadata the base query works from, fetched from
		/// CatalogGridResultsFieldMetadata.Meta on every access.
		/// </summary>
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return CatalogGridResultsFieldMetadata.Meta(); }
		}
		
		
		
		/// <summary>
		/// A new esQueryItem is built on each access, so no item is shared between expressions. The
		/// name string must match a metadata column, and the type tag, Guid here, tells the library
		/// what kind of value the column compares against.
		/// </summary>
		public EntitySpaces.Interfaces.esQueryItem Id
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "Id", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem UserId
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "UserId", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem GridType
		{
			// The string-typed items, GridType, SortOrder, GridColumnKey, FieldType,
			// FilterCondition and FilterText, all follow this pattern with esSystemType.String.
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "GridType", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem CatalogId
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "CatalogId", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem FieldOrder
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "FieldOrder", EntitySpaces.Interfaces.esSystemType.Int32); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem SortIndex
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "SortIndex", EntitySpaces.Interfaces.esSystemType.Int32); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem SortOrder
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "SortOrder", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem GridColumnKey
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "GridColumnKey", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem FieldType
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "FieldType", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem DisplayInGrid
		{
			// DisplayInGrid, IsGroupBy and IsFiltered are tagged Boolean, matching the nullable
			// bool properties on the entity.
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "DisplayInGrid", EntitySpaces.Interfaces.esSystemType.Boolean); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem IsGroupBy
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "IsGroupBy", EntitySpaces.Interfaces.esSystemType.Boolean); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem IsFiltered
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "IsFiltered", EntitySpaces.Interfaces.esSystemType.Boolean); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem FilterCondition
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "FilterCondition", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem FilterText
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "FilterText", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem FilterNumeric
		{
			// The Decimal and DateTime tags here match FilterNumeric and FilterDate on the entity;
			// a mismatched tag would describe the column with the wrong type.
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "FilterNumeric", EntitySpaces.Interfaces.esSystemType.Decimal); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem FilterDate
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "FilterDate", EntitySpaces.Interfaces.esSystemType.DateTime); }
		} 

		/// <summary>
		/// Protected, and the class is abstract, so instances come only from a concrete subclass.
		/// </summary>
		protected esCatalogGridResultsFieldQuery()
		{
		}
	}
}
