/*
 * Typed query over the SignatureSessionNotification table. Meta supplies the shared metadata
 * instance, and each column property returns a new esQueryItem tied to this query, the column name
 * and its type. These items build conditions such as query.Id == id in the entity's dynamic load.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public partial class esSignatureSessionNotificationQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return SignatureSessionNotificationMetadata.Meta(); }
		}
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, SignatureSessionNotificationMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem SignatureSessionId
		{
			get { return new esQueryItem(this, SignatureSessionNotificationMetadata.ColumnNames.SignatureSessionId, esSystemType.Guid); }
		}
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, SignatureSessionNotificationMetadata.ColumnNames.UserId, esSystemType.Guid); }
		}
		
		public esQueryItem NotifyOnCompletion
		{
			get { return new esQueryItem(this, SignatureSessionNotificationMetadata.ColumnNames.NotifyOnCompletion, esSystemType.Boolean); }
		}
		
	}
}
