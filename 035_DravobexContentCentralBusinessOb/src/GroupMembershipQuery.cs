using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Represents the EntitySpaces DynamicQuery Query for the 'GroupMembership' table
	/// </summary>

    [Serializable]
	public class GroupMembershipQuery : esGroupMembershipQuery
	{
		public GroupMembershipQuery()
		{
		}

		/// <summary>
		/// The alias names this table in joined queries, so its columns stay distinct from those of
		/// the other table.
		/// </summary>
		public GroupMembershipQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
	}
}
