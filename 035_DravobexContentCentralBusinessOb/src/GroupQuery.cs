using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Represents the EntitySpaces DynamicQuery Query for the 'Group' table
	/// </summary>

    [Serializable]
	public class GroupQuery : esGroupQuery
	{
		public GroupQuery()
		{
		}

		/// <summary>
		/// The alias names this table in joined queries, so its columns stay distinct from those of
		/// the other table.
		/// </summary>
		public GroupQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
	}
}
