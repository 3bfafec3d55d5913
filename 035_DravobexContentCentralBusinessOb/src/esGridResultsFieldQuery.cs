/*
 * Typed column handles for building dynamic queries against the grid-results-field table. Each
 * property returns a fresh esQueryItem bound to this query, carrying a column name from
 * GridResultsFieldMetadata and a system type. Expressions such as query.Id == id in
 * esGridResultsField use these items to build Where clauses.
 */
using System;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects 
{
	[Serializable]
	abstract public class esGridResultsFieldQuery : esDynamicQuery
	{
		/// <summary>
		/// Supplies the grid-results-field metadata, from which the base query resolves the table
		/// and its columns.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return GridResultsFieldMetadata.Meta(); }
		}	
		
		/// <summary>
		/// A new item is built on each access, so reading the property twice yields two separate
		/// objects for the same column.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.UserId, esSystemType.Guid); }
		} 
		
		public esQueryItem GridType
		{
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.GridType, esSystemType.String); }
		} 
		
		public esQueryItem DocumentFolderId
		{
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.DocumentFolderId, esSystemType.Guid); }
		} 
		
		public esQueryItem FieldOrder
		{
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.FieldOrder, esSystemType.Int32); }
		} 
		
		public esQueryItem SortIndex
		{
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.SortIndex, esSystemType.Int32); }
		} 
		
		public esQueryItem SortOrder
		{
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.SortOrder, esSystemType.String); }
		} 
		
		public esQueryItem GridColumnKey
		{
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.GridColumnKey, esSystemType.String); }
		} 
		
		public esQueryItem FieldType
		{
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.FieldType, esSystemType.String); }
		} 
		
		public esQueryItem DisplayInGrid
		{
			// Boolean-typed items, matching the nullable bool properties the entity exposes for
			// these columns.
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.DisplayInGrid, esSystemType.Boolean); }
		} 
		
		public esQueryItem IsGroupBy
		{
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.IsGroupBy, esSystemType.Boolean); }
		} 
		
		public esQueryItem IsFiltered
		{
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.IsFiltered, esSystemType.Boolean); }
		} 
		
		public esQueryItem FilterCondition
		{
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.FilterCondition, esSystemType.String); }
		} 
		
		public esQueryItem FilterText
		{
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.FilterText, esSystemType.String); }
		} 
		
		public esQueryItem FilterNumeric
		{
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.FilterNumeric, esSystemType.Double); }
		} 
		
		public esQueryItem FilterDate
		{
			// Typed as DateTime, so comparisons on this column take date values.
			get { return new esQueryItem(this, GridResultsFieldMetadata.ColumnNames.FilterDate, esSystemType.DateTime); }
		}

	}
}
