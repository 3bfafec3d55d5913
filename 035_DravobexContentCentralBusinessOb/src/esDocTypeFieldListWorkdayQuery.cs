/*
 * Abstract EntitySpaces dynamic query over DocTypeFieldListWorkday. Meta supplies the shared
 * column metadata, and each property yields a typed column reference that Where, Select and
 * ordering clauses can use. Subclasses supply the concrete instance.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldListWorkdayQuery : esDynamicQuery
	{
		/// <summary>
		/// Reading this triggers static initialization of DocTypeFieldListWorkdayMetadata if it has
		/// not happened yet, and returns its singleton.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return DocTypeFieldListWorkdayMetadata.Meta();
			}
		}

		/// <summary>
		/// Each access creates a new esQueryItem bound to this query, carrying the column name and
		/// the Guid system type used to build the SQL.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListWorkdayMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem IntegrationApplicationId
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListWorkdayMetadata.ColumnNames.IntegrationApplicationId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ServiceType
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListWorkdayMetadata.ColumnNames.ServiceType, esSystemType.Int32);
			}
		} 
		
		public esQueryItem Service
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListWorkdayMetadata.ColumnNames.Service, esSystemType.String);
			}
		} 
		
		public esQueryItem ServiceOperation
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListWorkdayMetadata.ColumnNames.ServiceOperation, esSystemType.String);
			}
		} 
		
		public esQueryItem ServiceField
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListWorkdayMetadata.ColumnNames.ServiceField, esSystemType.String);
			}
		} 
		
		public esQueryItem LastCacheRefreshUtc
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListWorkdayMetadata.ColumnNames.LastCacheRefreshUtc, esSystemType.DateTime);
			}
		} 

		protected esDocTypeFieldListWorkdayQuery() {}
		
	}
}
