/*
 * Builds query columns for the ApprovalProcessGroupMember table, taking column names from the
 * shared metadata. The entity's LoadByPrimaryKeyDynamic uses them, as in query.Where(query.Id ==
 * id).
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessGroupMemberQuery :
		esDynamicQuery 
	{	
		override protected IMetadata Meta
		{
			get { return ApprovalProcessGroupMemberMetadata.Meta(); }
		}
		
		#region QueryItemFromName
		public esQueryItem Id
		{
		  get
		  {
			// Each access creates a new esQueryItem typed as Guid, so the column can be compared
			// with Guid values.
			return new esQueryItem(this, ApprovalProcessGroupMemberMetadata.ColumnNames.Id, esSystemType.Guid);
		  }
		} 
		
		public esQueryItem ApprovalProcessGroupId
		{
		  get
		  {
			return new esQueryItem(this, ApprovalProcessGroupMemberMetadata.ColumnNames.ApprovalProcessGroupId, esSystemType.Guid);
		  }
		} 
		
		public esQueryItem ApprovalProcessId
		{
		  get
		  {
			return new esQueryItem(this, ApprovalProcessGroupMemberMetadata.ColumnNames.ApprovalProcessId, esSystemType.Guid);
		  }
		} 
		#endregion

		#region Private Methods & esPrivateQueryItem
		#endregion
	}
}
