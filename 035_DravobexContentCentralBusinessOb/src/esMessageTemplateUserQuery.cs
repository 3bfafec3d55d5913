/*
 * Abstract dynamic query over MessageTemplateUser. Meta returns the shared
 * MessageTemplateUserMetadata instance, and each property creates a new Guid-typed esQueryItem for
 * its column, used to build conditions such as query.UserId == id.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esMessageTemplateUserQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return MessageTemplateUserMetadata.Meta(); }
		}
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, MessageTemplateUserMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem MessageTemplateId
		{
			get { return new esQueryItem(this, MessageTemplateUserMetadata.ColumnNames.MessageTemplateId, esSystemType.Guid); }
		}
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, MessageTemplateUserMetadata.ColumnNames.UserId, esSystemType.Guid); }
		}
		
	}
}
