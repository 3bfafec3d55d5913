/*
 * Loads rows of the 'Group' table into this collection and exposes them as Group entities. The
 * query-builder loads (LoadAll, LoadByFilter, LoadPage) add conditions and ordering to the one
 * lazily created GroupQuery held by the instance, so those conditions build up until QueryReset or
 * Load(GroupQuery) replaces it. LoadPage counts first, through a separate collection, and loads a
 * page only when the count is above zero. The other loads build parameterized SQL text from
 * es.Source and metadata column names, joining the membership, doc-type permission and doc-type
 * tables, and pass it to Load with esParameters.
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
	/// Encapsulates the 'Group' table
	/// </summary>

	[Serializable]
	[XmlType("GroupCollection")]	
	public class GroupCollection : esGroupCollection, IEnumerable<Group>
	{
		/// <summary>
		/// Cached query shared by Query and GetDynamicQuery; it is created on first use, and every
		/// Where and OrderBy added by the load methods stays on it.
		/// </summary>
		GroupQuery query = null;
		public override bool LoadAll()
		{
			// Puts ascending Name ordering on this instance's Query before the base LoadAll runs.
			this.Query.OrderBy(this.Query.Name.Ascending);
			return base.LoadAll();
		}
		
		public bool LoadByFilter(string filter)
		{
			// The filter goes on the shared Query before ordering and loading; a null filter
			// becomes "%%" through string concatenation.
			this.ApplyListFilter(filter);
			this.Query.OrderBy(this.Query.Name.Ascending);
			return this.Query.Load();
		}

		private void ApplyListFilter(string filter)
		{
			// Wraps the filter in % on both ends so it matches anywhere in Name or Description;
			// either column matching is enough because the two Like terms are joined with Or.
			this.Query.Where(this.Query.Or(
				this.Query.Name.Like("%" + filter + "%"),
				this.Query.Description.Like("%" + filter + "%")
			));
		}

		/// <summary>
		/// Returns false without loading when no row matches, and totalCount is always the unpaged
		/// total. Out-of-range inputs are raised to 1, so pageNumber 0 with pageSize -5 asks for
		/// page 1 with one row.
		/// </summary>
		public bool LoadPage(string filter, bool excludeAdminGroup, int pageNumber, int pageSize, out int totalCount)
		{
			if (pageNumber < 1) pageNumber = 1;
			if (pageSize < 1) pageSize = 1;

			// IsNullOrWhiteSpace means a filter of only spaces counts as no filter here, whereas
			// LoadByGroupMembershipAndOptionalFilter tests with IsNullOrEmpty.
			bool hasFilter = !String.IsNullOrWhiteSpace(filter);
			// The count runs on its own collection, so paging settings never reach the count query
			// and the count's conditions never reach this Query.
			totalCount = GroupCollection.CountByFilter(filter, hasFilter, excludeAdminGroup);
			if (totalCount == 0)
				return false;

			// These conditions repeat the ones in CountByFilter, so totalCount describes the same
			// rows that are paged; change both together.
			if (hasFilter)
				this.ApplyListFilter(filter);
			if (excludeAdminGroup)
				this.Query.Where(this.Query.Name.NotEqual("Administrators"));
			this.Query.OrderBy(this.Query.Name.Ascending);
			// Paging is applied over the name ordering: page 3 with size 20 covers rows 41 to 60
			// in that order.
			this.Query.es.PageNumber = pageNumber;
			this.Query.es.PageSize = pageSize;
			return this.Query.Load();
		}

		/// <summary>
		/// Builds a throwaway GroupCollection, applies the same optional filter and
		/// "Administrators" exclusion, and sets CountAll so ExecuteScalar returns the row count,
		/// which is cast to int.
		/// </summary>
		private static int CountByFilter(string filter, bool hasFilter, bool excludeAdminGroup)
		{
			GroupCollection count = new GroupCollection();
			if (hasFilter)
				count.ApplyListFilter(filter);
			if (excludeAdminGroup)
				count.Query.Where(count.Query.Name.NotEqual("Administrators"));
			count.Query.es.CountAll = true;
			return (int)count.Query.ExecuteScalar();
		}

		public bool LoadByGroupMembershipAndOptionalFilter(Guid userId, string filter)
		{
			GroupMembership membership = new GroupMembership();

			// Create sql statement and parameters
			System.Text.StringBuilder sql = new System.Text.StringBuilder();
			sql.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]", es.Source);
			sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
				membership.es.Source, es.Source, GroupMetadata.ColumnNames.Id, GroupMembershipMetadata.ColumnNames.GroupId);
			sql.AppendFormat(" WHERE [{0}].[{1}] = @userId",
				membership.es.Source, GroupMembershipMetadata.ColumnNames.UserId);

			// Optionally append name/descr filter
			if (!String.IsNullOrEmpty(filter))
			{
				// This clause and the @filter parameter added below use the same IsNullOrEmpty
				// test, so the SQL never names @filter without a value for it.
				sql.AppendFormat("  AND ([{0}].[{1}] LIKE '%' + @filter + '%' OR [{0}].[{2}] LIKE '%' + @filter + '%')",
					es.Source, GroupMetadata.ColumnNames.Name, GroupMetadata.ColumnNames.Description);
			}

			// Add the ORDER BY
			sql.AppendFormat("  ORDER BY [{0}].[{1}]", es.Source, GroupMetadata.ColumnNames.Name);

			// Add the parameters
			esParameters parameters = new esParameters();
			parameters.Add("userId", userId);
			if (!String.IsNullOrEmpty(filter))
				parameters.Add("filter", filter);

			// Load the collection
			return this.Load(esQueryType.Text, sql.ToString(), parameters);
		}

		public bool LoadCustom(System.Guid UserId)
		{
			var group = new GroupMembership();

			string sql = String.Format("SELECT [{0}].* FROM [{1}] INNER JOIN [{2}] ON [{3}].[{4}] = [{5}].[{6}] WHERE ([{7}].[{8}] = @id) ORDER BY [{9}]",
				this.es.Source, this.es.Source, @group.es.Source, this.es.Source, Query.Id,
				@group.es.Source, @group.Query.GroupId, @group.es.Source, @group.Query.UserId, Query.Name);

			esParameters parms = new esParameters();
			parms.Add("id", UserId);

			return this.Load(esQueryType.Text, sql, parms);
		}


        /// <summary>
        /// Returns each group that has a DocTypePermission row for docTypeId, once, ordered by
        /// name; the WHERE on the permission column keeps only groups that joined to such a row.
        /// </summary>
        public bool LoadByDocType(Guid docTypeId)
        {
			DocTypePermission p = new DocTypePermission();

			// Create sql statement and parameters
			System.Text.StringBuilder sql = new System.Text.StringBuilder();
			sql.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]", es.Source);
			sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                p.es.Source, es.Source, GroupMetadata.ColumnNames.Id, DocTypePermissionMetadata.ColumnNames.GroupId);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId",
				p.es.Source, DocTypePermissionMetadata.ColumnNames.DocTypeId);

            // Add the ORDER BY
            sql.AppendFormat(" ORDER BY [{0}].[{1}]", es.Source, GroupMetadata.ColumnNames.Name);

			// Add the parameters
			esParameters parameters = new esParameters();
            parameters.Add("docTypeId", docTypeId);

			// Load the collection
			return this.Load(esQueryType.Text, sql.ToString(), parameters);
        }

        /// <summary>
        /// Follows group to permission to doc type and keeps groups with a permission on any doc
        /// type whose CatalogId is catalogId; DISTINCT collapses groups that hold several such
        /// permissions.
        /// </summary>
        public bool LoadByCatalog(Guid catalogId)
        {
			DocTypePermission p = new DocTypePermission();
            DocType d = new DocType();

			// Create sql statement and parameters
			System.Text.StringBuilder sql = new System.Text.StringBuilder();
			sql.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]", es.Source);
			sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", p.es.Source, es.Source, GroupMetadata.ColumnNames.Id, DocTypePermissionMetadata.ColumnNames.GroupId);
			sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", d.es.Source, p.es.Source, DocTypePermissionMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @catalogId", d.es.Source, DocTypeMetadata.ColumnNames.CatalogId);

            // Add the ORDER BY
            sql.AppendFormat(" ORDER BY [{0}].[{1}]", es.Source, GroupMetadata.ColumnNames.Name);

			// Add the parameters
			esParameters parameters = new esParameters();
            parameters.Add("catalogId", catalogId);

			// Load the collection
			return this.Load(esQueryType.Text, sql.ToString(), parameters);
        }

		/// <summary>
		/// Copies the entity references into a new list in enumeration order; the list is detached
		/// from later changes to the collection's membership.
		/// </summary>
		public static implicit operator List<Group>(GroupCollection coll)
		{
			List<Group> list = new List<Group>();
			
			foreach (Group emp in coll)
				list.Add(emp);

			return list;
		}

		#region IEnumerable<Group> Members

		/// <summary>
		/// Adapts the non-generic enumerator to IEnumerable&lt;Group&gt;; an item that is not a
		/// Group is yielded as null because of the as cast.
		/// </summary>
		IEnumerator<Group> IEnumerable<Group>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
			while (enumerator.MoveNext())
				yield return enumerator.Current as Group;
		}

		#endregion

		#region Housekeeping methods
		override protected IMetadata Meta
		{
			get
			{
				return GroupMetadata.Meta();
			}
		}

		/// <summary>
		/// Uses the same lazy field as Query, so the framework and callers build on one query
		/// object.
		/// </summary>
		override protected esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new GroupQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new Group(row);
		}
		
		override protected esEntity CreateEntity()
		{
			return new Group();
		}
		#endregion

		[Browsable(false)]
		public GroupQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new GroupQuery();
					this.InitQuery(query);
				}	
				return this.query;
			}
		}
		
		/// <summary>
		/// Drops the cached query so the next access starts a fresh one without earlier conditions
		/// or ordering.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		
		/// <summary>
		/// Replaces the cached query with the caller's, initializes it for this collection and
		/// loads through it.
		/// </summary>
		public bool Load(GroupQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		/// <summary>
		/// 	Used by the Group.AddNew() method.
		/// </summary>
		public Group AddNew()
		{
			Group entity = base.AddNewEntity() as Group;
			return entity;
		}

		public Group FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as Group;
		}

	}
}
