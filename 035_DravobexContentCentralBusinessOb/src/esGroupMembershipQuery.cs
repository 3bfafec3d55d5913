/*
 * Column accessors for building dynamic queries over GroupMembership. Each property returns a new
 * esQueryItem bound to this query, for use in expressions such as query.Id == id, and Meta points
 * the query at the GroupMembershipMetadata singleton.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esGroupMembershipQuery : esDynamicQuery
	{
        override protected IMetadata Meta
        {
           get { return GroupMembershipMetadata.Meta(); }
        }
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, GroupMembershipMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
        
		public esQueryItem GroupId
		{
			get { return new esQueryItem(this, GroupMembershipMetadata.ColumnNames.GroupId, esSystemType.Guid); }
		}
        
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, GroupMembershipMetadata.ColumnNames.UserId, esSystemType.Guid); }
		}
        
	}
}
