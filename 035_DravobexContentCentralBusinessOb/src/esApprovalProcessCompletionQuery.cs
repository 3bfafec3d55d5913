/*
 * Base query for the ApprovalProcessCompletion table. It supplies the shared metadata and one
 * query item per column, each typed to match the column's esSystemType, for building where clauses
 * such as query.Id == id.
 */
using System;

using System.Data.Common;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessCompletionQuery : esDynamicQuery
	{
		/// <summary>
		/// Every query uses the single shared metadata instance and never builds its own.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return ApprovalProcessCompletionMetadata.Meta();
			}
		}
		
		
		/// <summary>
		/// A new item is created on each access and is bound to this query; the column name comes
		/// from ColumnNames, so it must match the metadata entry.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessCompletionMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}		
		
		public esQueryItem DocumentId
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessCompletionMetadata.ColumnNames.DocumentId, esSystemType.Guid);
			}
		}		
		
		public esQueryItem DocTypeId
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessCompletionMetadata.ColumnNames.DocTypeId, esSystemType.Guid);
			}
		}		
		
		public esQueryItem ApprovalProcessName
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessCompletionMetadata.ColumnNames.ApprovalProcessName, esSystemType.String);
			}
		}		
		
		public esQueryItem CompletionType
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessCompletionMetadata.ColumnNames.CompletionType, esSystemType.String);
			}
		}		
		
		public esQueryItem CompletionDomainUserName
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessCompletionMetadata.ColumnNames.CompletionDomainUserName, esSystemType.String);
			}
		}		
		
		public esQueryItem StartDateUtc
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessCompletionMetadata.ColumnNames.StartDateUtc, esSystemType.DateTime);
			}
		}
		
		public esQueryItem EndDateUtc
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessCompletionMetadata.ColumnNames.EndDateUtc, esSystemType.DateTime);
			}
		}
	}
}
