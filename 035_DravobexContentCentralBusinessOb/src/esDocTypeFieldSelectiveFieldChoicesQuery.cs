/*
 * Abstract dynamic query over the DocTypeFieldSelectiveFieldChoices table. Meta returns the shared
 * metadata instance, and each property creates an esQueryItem naming a database column and its
 * system type. Expressions such as query.Id == id, which the entity's primary key load uses, are
 * built from these items. Subclasses supply the concrete query that the entity's GetDynamicQuery
 * returns.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldSelectiveFieldChoicesQuery : esDynamicQuery
	{
		/// <summary>
		/// Returns the same singleton on every access, so all queries share its columns and
		/// provider map.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return DocTypeFieldSelectiveFieldChoicesMetadata.Meta();
			}
		}
		
		
		
		/// <summary>
		/// Each access makes a new item bound to this query, carrying the database column name
		/// rather than the property name.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem DocTypeFieldId
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ParentTriggerValue
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ParentTriggerValue, esSystemType.String);
			}
		} 
		
		public esQueryItem TriggerValue
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.TriggerValue, esSystemType.String);
			}
		} 
		
		public esQueryItem ParentTriggerValueFragment
		{
			get
			{
				// Uses the underscored database name ParentTriggerValue_fragment, the computed
				// column in the metadata.
				return new esQueryItem(this, DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ParentTriggerValueFragment, esSystemType.String);
			}
		} 
		
		public esQueryItem TriggerValueFragment
		{
			get
			{
				// Also targets a computed column, TriggerValue_fragment.
				return new esQueryItem(this, DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.TriggerValueFragment, esSystemType.String);
			}
		} 
		
		public esQueryItem FieldChoices
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.FieldChoices, esSystemType.String);
			}
		} 
		
		public esQueryItem ExternalDataSource
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ExternalDataSource, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ExternalDataTable
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ExternalDataTable, esSystemType.String);
			}
		} 
		
		public esQueryItem ExternalDataColumn
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ExternalDataColumn, esSystemType.String);
			}
		} 
		
		public esQueryItem IntegrationApplicationId
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.IntegrationApplicationId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem IntegrationFilterParameters
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.IntegrationFilterParameters, esSystemType.String);
			}
		} 
		
	}
}
