/*
 * Collection of group-membership rows with lookups by group, joins to the user table and
 * membership counts. Save runs the service-identity guard on every pending row before handing off
 * to the base save. It widens RowStateFilter for that pass and restores it afterward. Counts come
 * from a single CountAll query per group or from a batched GROUP BY sent over a direct
 * SqlConnection. The typed enumerator, list conversion and lazily created query follow the same
 * pattern as GroupCollection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'GroupMembership' table
	/// </summary>

	[Serializable]
	[XmlType("GroupMembershipCollection")]	
	public class GroupMembershipCollection : esGroupMembershipCollection, IEnumerable<GroupMembership>
	{
		/// <summary>
		/// Cached query shared by Query and GetDynamicQuery; load methods add their conditions to
		/// it.
		/// </summary>
		GroupMembershipQuery query = null;

		public override void Save()
		{
			var savedRowStateFilter = this.RowStateFilter;
			try
			{
				// Widens the filter so added, modified and deleted rows are all enumerated;
				// ModifiedCurrent yields the current version of edited rows.
				this.RowStateFilter = System.Data.DataViewRowState.Unchanged |
					System.Data.DataViewRowState.Added |
					System.Data.DataViewRowState.Deleted |
					System.Data.DataViewRowState.ModifiedCurrent;

				foreach (GroupMembership membership in this)
				{
					// Any guard exception leaves this loop, the finally block restores the filter,
					// and base.Save is never reached.
					membership.EnsureServiceIdentityRelationshipMutationAllowed();
				}
			}
			finally
			{
				this.RowStateFilter = savedRowStateFilter;
			}

			base.Save();
		}
		
		public bool LoadByGroup(Guid groupId)
		{
			// Adds the group condition to the shared Query and returns the result of the load.
			this.Query.Where(Query.GroupId.Equal(groupId));
			return this.Query.Load();
		}

		public static bool ContainsBackingServiceUser(Guid groupId)
		{
			var manager = new Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationClientManager();
			return manager.GroupContainsBackingServiceUser(groupId);
		}

		public bool LoadByGroupAndContainsDomainUserName(Guid groupId, string domainUserName)
		{
			// The join aliases the user query "u"; only memberships whose user's DomainUserName
			// contains the given text are loaded.
			GroupMembershipQuery memberQuery = this.Query;
			UserQuery userQuery = new UserQuery("u");

			memberQuery.InnerJoin(userQuery).On(memberQuery.UserId == userQuery.Id);
			memberQuery.Where(memberQuery.And(
				memberQuery.GroupId.Equal(groupId),
				userQuery.DomainUserName.Contains(domainUserName)));
			return memberQuery.Load();
		}

		/// <summary>
		/// Each row gets a computed sortOrder of first name, last name and domain user name joined
		/// by spaces. LTrim removes the leading space an empty first name leaves, so those rows
		/// sort by last name.
		/// </summary>
		public static GroupMembershipCollection LoadByGroupOrderedByName(Guid groupId)
		{
			GroupMembershipQuery memberQuery = new GroupMembershipQuery("gmq");
			UserQuery userQuery = new UserQuery("uq");

			memberQuery.Select(
				memberQuery.Id,
				memberQuery.GroupId,
				memberQuery.UserId,
				((userQuery.FirstName + " " + userQuery.LastName + " " + userQuery.DomainUserName).LTrim()).As("sortOrder"));
			memberQuery.InnerJoin(userQuery).On(memberQuery.UserId == userQuery.Id);
			memberQuery.Where(memberQuery.GroupId.Equal(groupId));
			memberQuery.OrderBy("sortOrder", esOrderByDirection.Ascending);

			GroupMembershipCollection members = new GroupMembershipCollection();
			members.Load(memberQuery);
			return members;
		}

		/// <summary>
		/// Builds a fresh entity query so no other conditions leak in; CountAll makes ExecuteScalar
		/// return the row count.
		/// </summary>
		public static int GetCount(Guid groupId)
		{
			GroupMembership membership = new GroupMembership();
			GroupMembershipQuery q = membership.Query;
			q.Where(q.GroupId.Equal(groupId));
			q.es.CountAll = true;
			return (int)q.ExecuteScalar();
		}

		/// <summary>
		/// Returns an empty dictionary for null or empty input. Duplicate ids are removed first,
		/// and groups with no membership rows have no key in the result, so callers should read a
		/// missing key as zero.
		/// </summary>
		public static Dictionary<Guid, int> GetCountsByGroupsBatch(List<Guid> groupIds)
		{
			var counts = new Dictionary<Guid, int>();
			if (groupIds == null || groupIds.Count == 0)
				return counts;

			var distinctGroupIds = new List<Guid>(new HashSet<Guid>(groupIds));
			string source = new GroupMembership().es.Source;
			string connectionString = esConfigSettings.DefaultConnection.ConnectionString;

			// SQL Server caps IN-list parameters at 2100; batch to fit safely.
			const int BatchSize = 1000;
			for (int offset = 0; offset < distinctGroupIds.Count; offset += BatchSize)
			{
				// With 2500 distinct ids, the batches start at offsets 0, 1000 and 2000 and hold
				// 1000, 1000 and 500 ids.
				int thisBatch = Math.Min(BatchSize, distinctGroupIds.Count - offset);

				var sb = new System.Text.StringBuilder();
				sb.AppendFormat(
					"SELECT [{0}], COUNT(*) FROM [{1}] WHERE [{0}] IN (",
					Dravobex.ContentCentral.BusinessObjects.GroupMembershipMetadata.ColumnNames.GroupId,
					source);
				for (int i = 0; i < thisBatch; i++)
				{
					if (i > 0)
						sb.Append(",");
					// Parameters are named @p0 up to @p(thisBatch-1) and are bound below from
					// distinctGroupIds[offset + i].
					sb.AppendFormat("@p{0}", i);
				}
				sb.Append(")");
				sb.AppendFormat(" GROUP BY [{0}]",
					Dravobex.ContentCentral.BusinessObjects.GroupMembershipMetadata.ColumnNames.GroupId);

				// Each batch opens its own connection from the default EntitySpaces connection
				// string and allows a 120-second command timeout.
				using (var conn = new SqlConnection(connectionString))
				{
					conn.Open();
					using (var cmd = conn.CreateCommand())
					{
						cmd.CommandText = sb.ToString();
						cmd.CommandTimeout = 120;
						for (int i = 0; i < thisBatch; i++)
							cmd.Parameters.Add(new SqlParameter("@p" + i, distinctGroupIds[offset + i]));

						using (var reader = cmd.ExecuteReader())
						{
							while (reader.Read())
							{
								// A later batch cannot overwrite an earlier entry because the ids
								// were made distinct first.
								if (!reader.IsDBNull(0))
									counts[reader.GetGuid(0)] = reader.GetInt32(1);
							}
						}
					}
				}
			}

			return counts;
		}
		
		/// <summary>
		/// Copies the entity references into a new list in enumeration order.
		/// </summary>
		public static implicit operator List<GroupMembership>(GroupMembershipCollection coll)
		{
			List<GroupMembership> list = new List<GroupMembership>();
			
			foreach (GroupMembership emp in coll)
				list.Add(emp);

			return list;
		}

		#region IEnumerable<GroupMembership> Members

		/// <summary>
		/// Adapts the non-generic enumerator; an item that is not a GroupMembership is yielded as
		/// null.
		/// </summary>
		IEnumerator<GroupMembership> IEnumerable<GroupMembership>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
			while (enumerator.MoveNext())
				yield return enumerator.Current as GroupMembership;
		}

		#endregion

		#region Housekeeping methods
		override protected IMetadata Meta
		{
			get
			{
				return GroupMembershipMetadata.Meta();
			}
		}

		override protected esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new GroupMembershipQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new GroupMembership(row);
		}
		
		override protected esEntity CreateEntity()
		{
			return new GroupMembership();
		}
		#endregion

		[Browsable(false)]
		public GroupMembershipQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new GroupMembershipQuery();
					this.InitQuery(query);
				}	
				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}
		
		/// <summary>
		/// Replaces the cached query with the caller's, initializes it and loads through it.
		/// </summary>
		public bool Load(GroupMembershipQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		/// <summary>
		/// 	Used by the GroupMembership.AddNew() method.
		/// </summary>
		public GroupMembership AddNew()
		{
			GroupMembership entity = base.AddNewEntity() as GroupMembership;
			return entity;
		}

		public GroupMembership FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as GroupMembership;
		}

	}
}
