/*
 * Query base for UserDocTypePermissionLimitingFieldValue: Meta returns that table's shared
 * metadata, and each property makes a new typed esQueryItem for one column, which the entity uses
 * to build conditions such as query.Id == id.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserDocTypePermissionLimitingFieldValueQuery : esDynamicQuery
	{	
		override protected IMetadata Meta
		{
			get { return UserDocTypePermissionLimitingFieldValueMetadata.Meta(); }
		}	
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, UserDocTypePermissionLimitingFieldValueMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, UserDocTypePermissionLimitingFieldValueMetadata.ColumnNames.UserId, esSystemType.Guid); }
		}
		
		public esQueryItem FieldValue
		{
			get { return new esQueryItem(this, UserDocTypePermissionLimitingFieldValueMetadata.ColumnNames.FieldValue, esSystemType.String); }
		}
		
	}
}
