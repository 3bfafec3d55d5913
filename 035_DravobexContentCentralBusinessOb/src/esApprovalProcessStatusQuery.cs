/*
 * Dynamic query for ApprovalProcessStatus. Meta returns the shared metadata instance. Each
 * property builds an esQueryItem bound to this query, a column name and that column's type, for
 * conditions such as query.Id == id in the entity's load path.
 */
using System;
using EntitySpaces;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessStatusQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return ApprovalProcessStatusMetadata.Meta();
			}
		}	

		/// <summary>
		/// A new item is created on every read, so separate reads share no state.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessStatusMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ApprovalProcessId
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessStatusMetadata.ColumnNames.ApprovalProcessId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ApprovalProcessMemberId
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessStatusMetadata.ColumnNames.ApprovalProcessMemberId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem DocumentId
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessStatusMetadata.ColumnNames.DocumentId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem StatusType
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessStatusMetadata.ColumnNames.StatusType, esSystemType.String);
			}
		} 
		
		public esQueryItem CreatedUtc
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessStatusMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);
			}
		} 
		
	}
}
