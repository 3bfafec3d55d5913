/*
 * Abstract dynamic query over MessageTemplateGroup. Meta binds it to the shared
 * MessageTemplateGroupMetadata instance, and each property returns a new Guid-typed esQueryItem
 * for one column, from which conditions such as query.Id == id are built.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esMessageTemplateGroupQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return MessageTemplateGroupMetadata.Meta(); }
		}
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, MessageTemplateGroupMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem MessageTemplateId
		{
			get { return new esQueryItem(this, MessageTemplateGroupMetadata.ColumnNames.MessageTemplateId, esSystemType.Guid); }
		}
		
		public esQueryItem GroupId
		{
			get { return new esQueryItem(this, MessageTemplateGroupMetadata.ColumnNames.GroupId, esSystemType.Guid); }
		}
		
	}
}
