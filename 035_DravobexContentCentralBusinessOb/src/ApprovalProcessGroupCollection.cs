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
	/// <summary>
	/// Collection of approval process groups. Queries are built on the lazily created Query object,
	/// so a second LoadBy call on the same instance adds to the earlier Where and OrderBy unless
	/// QueryReset is called first.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("ApprovalProcessGroupCollection")]
	public class ApprovalProcessGroupCollection : esApprovalProcessGroupCollection, System.Collections.Generic.IEnumerable<ApprovalProcessGroup>
	{        
        /// <summary>
        /// Load the collection for the specified doc type.
        /// </summary>
        public bool LoadByDocType(Guid docTypeId)
        {
            // Groups come back sorted by name so callers can show them in a stable order.
            Query.Where(Query.DocTypeId.Equal(docTypeId));
            Query.OrderBy(Query.Name.Ascending);
            return Query.Load();
        }

        /// <summary>
        /// Load the collection for the specified doc type for which the group's AssignToDocument flag is set.
        /// </summary>
        public bool LoadForAssignmentByDocType(Guid docTypeId)
        {
            // Both conditions must hold: the doc type matches and AssignToDocument is true. Groups
            // with the flag false are left out.
            Query.Where
                (
                    Query.And(
                        Query.DocTypeId.Equal(docTypeId),
                        Query.AssignToDocument.Equal(true))
                );

            Query.OrderBy(Query.Name.Ascending);
            return Query.Load();
        }

        /// <summary>
        /// Get the number of ApprovalProcessGroups for the specified doc type for which the group's AssignToDocument flag is set
        /// </summary>
        public static int GetCountForAssignmentDocType(Guid docTypeId)
        {
            // A single entity is used only to get a fresh query. Nothing is loaded into it.
            ApprovalProcessGroup col = new ApprovalProcessGroup();
            ApprovalProcessGroupQuery q = col.Query;

            q.Where(q.And(q.DocTypeId.Equal(docTypeId), q.AssignToDocument.Equal(true)));

            // CountAll turns the select into a COUNT(*), so ExecuteScalar returns the number of
            // matching rows, which is 0 when nothing matches.
            q.es.CountAll = true;
            return (int)q.ExecuteScalar();
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="ApprovalProcessGroupCollection"/> class.
		/// </summary>		
		public ApprovalProcessGroupCollection()
		{
        }

        /// <summary>
        /// Copies the entities into a new list. Later adds or removes on the collection do not
        /// change the list, but the entity objects are shared.
        /// </summary>
        public static implicit operator List<ApprovalProcessGroup>(ApprovalProcessGroupCollection coll)
		{
			List<ApprovalProcessGroup> list = new List<ApprovalProcessGroup>();
			
			foreach (ApprovalProcessGroup emp in coll)
				list.Add(emp);
				
			return list;
		}

        override protected IMetadata Meta
        {
            get { return ApprovalProcessGroupMetadata.Meta(); }
        }

	
        override protected esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new ApprovalProcessGroupQuery();
			    this.InitQuery(query);
            }

			return this.query;
        }

        override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new ApprovalProcessGroup(row);
		}
	
        override protected esEntity CreateEntity()
		{
			return new ApprovalProcessGroup();
		}

				
		#region Query Logic
		
		private ApprovalProcessGroupQuery query;
		
        [BrowsableAttribute( false )]
        public ApprovalProcessGroupQuery Query
        {
            get
            {
				if(this.query == null)
				{
					this.query = new ApprovalProcessGroupQuery();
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
		public bool Load(ApprovalProcessGroupQuery query)
		{
            this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
		
		new public ApprovalProcessGroup AddNew()
		{
			return this.AddNewEntity() as ApprovalProcessGroup;
		}
		
		new public ApprovalProcessGroup FindByPrimaryKey(System.Guid id)
        {
            return this.FindByPrimaryKey((object) id)  as ApprovalProcessGroup;
        }

		#region IEnumerable<ApprovalProcessGroup> Members

		/// <summary>
		/// Typed enumeration goes through the non-generic enumerator, so each item is cast to
		/// ApprovalProcessGroup.
		/// </summary>
		IEnumerator<ApprovalProcessGroup> System.Collections.Generic.IEnumerable<ApprovalProcessGroup>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;
			
			foreach (ApprovalProcessGroup emp in enumer)
				yield return emp;
		}

		#endregion

    }
}
