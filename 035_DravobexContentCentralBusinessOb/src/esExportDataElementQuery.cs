/*
 * Gives each ExportDataElement column a typed query item for building EntitySpaces dynamic
 * queries, such as query.Where(query.Id == id). Every getter returns a new esQueryItem bound to
 * this query, with the column name from ExportDataElementMetadata.ColumnNames and its system type.
 * Meta points the query at the shared metadata singleton.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esExportDataElementQuery : esDynamicQuery
	{
		/// <summary>
		/// Gives the query engine the table's column and provider metadata, shared by all queries
		/// through the singleton.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return ExportDataElementMetadata.Meta();
			}
		}	
		
		#region QueryItem methods
	
		/// <summary>
		/// A new item is created on each access, so holding one reference or reading the property
		/// again builds the same condition.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ExportDataElementMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ExportDataTemplateId
		{
			get
			{
				return new esQueryItem(this, ExportDataElementMetadata.ColumnNames.ExportDataTemplateId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem Sequence
		{
			get
			{
				return new esQueryItem(this, ExportDataElementMetadata.ColumnNames.Sequence, esSystemType.Int32);
			}
		} 
		
		public esQueryItem DocTypeFieldId
		{
			get
			{
				return new esQueryItem(this, ExportDataElementMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem SystemFieldKey
		{
			get
			{
				return new esQueryItem(this, ExportDataElementMetadata.ColumnNames.SystemFieldKey, esSystemType.String);
			}
		} 
		
		public esQueryItem Text
		{
			get
			{
				return new esQueryItem(this, ExportDataElementMetadata.ColumnNames.Text, esSystemType.String);
			}
		} 
		
		public esQueryItem Format
		{
			get
			{
				return new esQueryItem(this, ExportDataElementMetadata.ColumnNames.Format, esSystemType.String);
			}
		} 
		
		public esQueryItem Description
		{
			get
			{
				return new esQueryItem(this, ExportDataElementMetadata.ColumnNames.Description, esSystemType.String);
			}
		} 
		
		public esQueryItem DataTargetSpecific
		{
			get
			{
				return new esQueryItem(this, ExportDataElementMetadata.ColumnNames.DataTargetSpecific, esSystemType.String);
			}
		} 
		
		#endregion
		
	}
}
