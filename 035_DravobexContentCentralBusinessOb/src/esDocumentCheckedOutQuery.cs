/*
 * Query type for the DocumentCheckedOut table. Meta gives the dynamic query the shared metadata.
 * Each column property returns a new esQueryItem bound to this query with the column's name and
 * type, for use in expressions such as query.Id == id.
 */
using System;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Linq.Expressions;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
			

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentCheckedOutQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return DocumentCheckedOutMetadata.Meta();
			}
		}	
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, DocumentCheckedOutMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem DocumentId
		{
			get { return new esQueryItem(this, DocumentCheckedOutMetadata.ColumnNames.DocumentId, esSystemType.Guid); }
		}
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, DocumentCheckedOutMetadata.ColumnNames.UserId, esSystemType.Guid); }
		}
		
		public esQueryItem CheckedOutUtc
		{
			get { return new esQueryItem(this, DocumentCheckedOutMetadata.ColumnNames.CheckedOutUtc, esSystemType.DateTime); }
		}
		
	}
}
