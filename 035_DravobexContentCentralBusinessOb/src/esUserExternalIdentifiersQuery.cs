/*
 * Query base for UserExternalIdentifiers: Meta returns the shared UserExternalIdentifiersMetadata,
 * and UserId and QuickBooksOnlineSub each yield a new Guid-typed esQueryItem for filters like
 * query.UserId == userId.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserExternalIdentifiersQuery : esDynamicQuery
	{	
		override protected IMetadata Meta
		{
			get { return UserExternalIdentifiersMetadata.Meta(); }
		}	
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, UserExternalIdentifiersMetadata.ColumnNames.UserId, esSystemType.Guid); }
		}
		
		public esQueryItem QuickBooksOnlineSub
		{
			get { return new esQueryItem(this, UserExternalIdentifiersMetadata.ColumnNames.QuickBooksOnlineSub, esSystemType.Guid); }
		}
		
	}
}
