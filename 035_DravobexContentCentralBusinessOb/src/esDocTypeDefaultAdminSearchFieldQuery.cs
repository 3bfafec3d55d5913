/*
 * Abstract dynamic-query base for DocTypeDefaultAdminSearchField. Meta returns the shared metadata
 * instance, and Id, FieldOrder and DocTypeFieldId each return a fresh esQueryItem with that
 * column's name and system type, used in Where expressions such as the primary-key load.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeDefaultAdminSearchFieldQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return DocTypeDefaultAdminSearchFieldMetadata.Meta();
			}
		}
		
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DocTypeDefaultAdminSearchFieldMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem FieldOrder
		{
			get
			{
				return new esQueryItem(this, DocTypeDefaultAdminSearchFieldMetadata.ColumnNames.FieldOrder, esSystemType.Int32);
			}
		}
		
		public esQueryItem DocTypeFieldId
		{
			get
			{
				return new esQueryItem(this, DocTypeDefaultAdminSearchFieldMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid);
			}
		}	

		protected esDocTypeDefaultAdminSearchFieldQuery()
		{

		}
	}
}
