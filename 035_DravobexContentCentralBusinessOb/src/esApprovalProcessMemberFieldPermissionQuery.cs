/*
 * Abstract base query for ApprovalProcessMemberFieldPermission, tied to the shared metadata
 * through Meta. Each column property returns an esQueryItem bound to this query with its column
 * name and type. Comparisons such as query.Id == id in the entity's LoadByPrimaryKeyDynamic turn
 * these items into Where conditions.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessMemberFieldPermissionQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return ApprovalProcessMemberFieldPermissionMetadata.Meta();
			}
		}
		
		/// <summary>
		/// A new item is created on every read, so separate expressions never share one.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ApprovalProcessMemberId
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.ApprovalProcessMemberId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem DocTypeFieldId
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem AllowEdit
		{
			get
			{
				return new esQueryItem(this, ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.AllowEdit, esSystemType.Boolean);
			}
		} 
	}
}
