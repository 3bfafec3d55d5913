/*
 * Abstract dynamic-query base for PostScanDocumentApprovalProcess. Meta points at the shared
 * metadata instance, and each column property returns a fresh esQueryItem naming the column and
 * its type. Callers combine these items into conditions such as query.Id == id, as the entity's
 * primary-key load does.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esPostScanDocumentApprovalProcessQuery : esDynamicQuery
	{
		override protected IMetadata Meta => PostScanDocumentApprovalProcessMetadata.Meta();

		public esQueryItem Id => new esQueryItem(this, PostScanDocumentApprovalProcessMetadata.ColumnNames.Id, esSystemType.Guid);

		public esQueryItem PostScanDocumentId => new esQueryItem(this, PostScanDocumentApprovalProcessMetadata.ColumnNames.PostScanDocumentId, esSystemType.Guid);

		public esQueryItem ApprovalProcessGroupId => new esQueryItem(this, PostScanDocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupId, esSystemType.Guid);

		public esQueryItem ApprovalProcessGroupMemberId => new esQueryItem(this, PostScanDocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupMemberId, esSystemType.Guid);

		/// <summary>
		/// ModifiedUtc is the only DateTime item; the other five are Guid items, matching the
		/// metadata columns.
		/// </summary>
		public esQueryItem ModifiedUtc => new esQueryItem(this, PostScanDocumentApprovalProcessMetadata.ColumnNames.ModifiedUtc, esSystemType.DateTime);

		public esQueryItem ApprovalProcessGroupMemberUserId => new esQueryItem(this, PostScanDocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupMemberUserId, esSystemType.Guid);

		protected esPostScanDocumentApprovalProcessQuery()
		{
		}
	}

}
