/*
 * Exposes the seven message columns to dynamic queries; each getter returns a new query item tied
 * to this query, so a comparison such as query.Id == id in the entity's primary-key load builds a
 * filter term.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserMessageQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return UserMessageMetadata.Meta();
			}
		}

		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, UserMessageMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, UserMessageMetadata.ColumnNames.UserId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ReceivedUtc
		{
			get
			{
				// Typed as DateTime to match the nullable DateTime the entity stores, so
				// comparisons on it are built as dates.
				return new esQueryItem(this, UserMessageMetadata.ColumnNames.ReceivedUtc, esSystemType.DateTime);
			}
		} 
		
		public esQueryItem FromName
		{
			get
			{
				return new esQueryItem(this, UserMessageMetadata.ColumnNames.FromName, esSystemType.String);
			}
		} 
		
		public esQueryItem Subject
		{
			get
			{
				return new esQueryItem(this, UserMessageMetadata.ColumnNames.Subject, esSystemType.String);
			}
		} 
		
		public esQueryItem BodyHtml
		{
			get
			{
				return new esQueryItem(this, UserMessageMetadata.ColumnNames.BodyHtml, esSystemType.String);
			}
		} 
		
		public esQueryItem IsRead
		{
			get
			{
				return new esQueryItem(this, UserMessageMetadata.ColumnNames.IsRead, esSystemType.Boolean);
			}
		} 
		
	}
}
