/*
 * A typed EntitySpaces collection of approval process group member rows.
 * LoadByApprovalProcessGroup loads the members of one group, sorted by the name of each linked
 * approval process. Save turns every pending delete into a cascading delete of that member's
 * document approval process and post-scan child rows before the base save runs. Typed AddNew,
 * FindByPrimaryKey, generic enumeration and a List conversion wrap the base collection.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Security.Permissions;
using System.ComponentModel;
using System.Web;
using System.Web.UI;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("ApprovalProcessGroupMemberCollection")]
	public class ApprovalProcessGroupMemberCollection : esApprovalProcessGroupMemberCollection, System.Collections.Generic.IEnumerable<ApprovalProcessGroupMember>
	{        
        /// <summary>
        /// Load collection according to the members of the specified approval process group order by their approval process names.
        /// </summary>
        public bool LoadByApprovalProcessGroup(Guid approvalProcessGroupId)
        {
            // Works on the collection's cached query, so the filter and join below accumulate on
            // it.
            ApprovalProcessGroupMemberQuery approvalProcessGroupMemberQuery = this.Query;
            approvalProcessGroupMemberQuery.Where(approvalProcessGroupMemberQuery.ApprovalProcessGroupId.Equal(approvalProcessGroupId));

            // The alias gives the joined approval process table its own name in the generated SQL.
            ApprovalProcessQuery approvalProcessQuery = new ApprovalProcessQuery("apq");

            // Because this is an inner join, members whose ApprovalProcessId matches no approval
            // process row are left out, and sorting can use the process Name column.
            approvalProcessGroupMemberQuery.InnerJoin(approvalProcessQuery).On(approvalProcessQuery.Id == approvalProcessGroupMemberQuery.ApprovalProcessId);
            approvalProcessGroupMemberQuery.OrderBy(approvalProcessQuery.Name.Ascending);

            return approvalProcessGroupMemberQuery.Load();
        }

        /// <summary>
		/// Saves the collection to the database.
		/// </summary>
		public override void Save()
        {
            //Show only deleted rows
            System.Data.DataViewRowState oldFilter = this.RowStateFilter;
            // With this filter, enumeration yields only deleted members. For each one,
            // RejectChanges makes its values readable, both child collections are marked deleted
            // through their lazy getters, and MarkAsDeleted restores the delete. The previous
            // filter is restored afterwards so base.Save and later callers see every row again.
            this.RowStateFilter = System.Data.DataViewRowState.Deleted;

            foreach (ApprovalProcessGroupMember approvalProcessGroupMember in this)
            {
                approvalProcessGroupMember.RejectChanges();
                approvalProcessGroupMember.DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId.MarkAllAsDeleted();
                approvalProcessGroupMember.PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId.MarkAllAsDeleted();
                approvalProcessGroupMember.MarkAsDeleted();
            }

            //Restore filter
            this.RowStateFilter = oldFilter;

            // Saves the collection, including the child collections that the getters registered
            // for each deleted member.
            base.Save();
        }		

		/// <summary>
		/// Initializes a new instance of the <see cref="ApprovalProcessGroupMemberCollection"/> class.
		/// </summary>		
		public ApprovalProcessGroupMemberCollection()
		{
        }

        /// <summary>
        /// Builds a new list holding the same entity objects in enumeration order, so edits to an
        /// entity show in both, while adding or removing list items does not change the collection.
        /// </summary>
        public static implicit operator List<ApprovalProcessGroupMember>(ApprovalProcessGroupMemberCollection coll)
		{
			List<ApprovalProcessGroupMember> list = new List<ApprovalProcessGroupMember>();
			
			foreach (ApprovalProcessGroupMember emp in coll)
				list.Add(emp);
				
			return list;
		}

        override protected IMetadata Meta
        {
            get { return ApprovalProcessGroupMemberMetadata.Meta(); }
        }

	
        /// <summary>
        /// Shares the cached query with the Query property.
        /// </summary>
        override protected esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new ApprovalProcessGroupMemberQuery();
			    this.InitQuery(query);
            }

			return this.query;
        }

        /// <summary>
        /// Wraps each loaded DataRow in a typed entity.
        /// </summary>
        override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new ApprovalProcessGroupMember(row);
		}
	
        override protected esEntity CreateEntity()
		{
			return new ApprovalProcessGroupMember();
		}

				
		#region Query Logic
		
		private ApprovalProcessGroupMemberQuery query;
		
        [BrowsableAttribute( false )]
        public ApprovalProcessGroupMemberQuery Query
        {
            get
            {
				if(this.query == null)
				{
					this.query = new ApprovalProcessGroupMemberQuery();
					this.InitQuery(query);
				}
                return this.query;
            }
        }
		
        /// <summary>
		/// Discards the current query so that a new one is created on next use.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

	    /// <returns>Returns true if the method call successfully loads the collection, otherwise false.</returns>
		public bool Load(ApprovalProcessGroupMemberQuery query)
		{
            // Replaces the cached query with the caller's, initializes it for this collection and
            // loads it.
            this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
		
		/// <summary>
		/// Adds a new entity through the base collection and returns it typed.
		/// </summary>
		new public ApprovalProcessGroupMember AddNew()
		{
			return this.AddNewEntity() as ApprovalProcessGroupMember;
		}
		
		/// <summary>
		/// The as cast yields null when the base lookup returns nothing of this type.
		/// </summary>
		new public ApprovalProcessGroupMember FindByPrimaryKey(System.Guid id)
        {
            return this.FindByPrimaryKey((object) id)  as ApprovalProcessGroupMember;
        }

		#region IEnumerable<ApprovalProcessGroupMember> Members

		/// <summary>
		/// Reuses the non-generic enumeration and casts each item, so the active row-state filter
		/// applies here too.
		/// </summary>
		IEnumerator<ApprovalProcessGroupMember> System.Collections.Generic.IEnumerable<ApprovalProcessGroupMember>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;
			
			foreach (ApprovalProcessGroupMember emp in enumer)
				yield return emp;
		}

		#endregion

    }
}
