using System;
using System.Text;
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
	/// Collection of the ordered steps of an approval process. Save also removes each deleted
	/// step's workflow and message-template records and works out deadline minutes.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("ApprovalProcessMemberCollection")]
	public class ApprovalProcessMemberCollection : esApprovalProcessMemberCollection, System.Collections.Generic.IEnumerable<ApprovalProcessMember>
	{        
        /// <summary>
        /// Load collection according to the members of the specified approval process order by their position.
        /// </summary>
        public bool LoadByApprovalProcess(Guid approvalProcessId)
        {
            // Steps come back in ascending Position order, which is the order of the process.
            this.Query.Where(this.Query.ApprovalProcessId.Equal(approvalProcessId));
            this.Query.OrderBy(this.Query.Position.Ascending);
            return this.Query.Load();
        }

        /// <summary>
        /// Load member lists for multiple approval processes in a single query.
        /// Returns all members for the given approval process IDs in one query.
        /// Each member's ApprovalProcessId can be used to group results back to individual processes.
        /// </summary>
        /// <param name="approvalProcessIds">List of approval process IDs to load members for</param>
        /// <returns>Collection containing all members for all specified processes</returns>
        public static ApprovalProcessMemberCollection LoadByApprovalProcessIdsBatch(System.Collections.Generic.List<Guid> approvalProcessIds)
        {
            var result = new ApprovalProcessMemberCollection();

            // With a null or empty list no query is run, and an empty collection is returned
            // because an empty IN () would not be valid SQL.
            if (approvalProcessIds == null || approvalProcessIds.Count == 0)
                return result;

            // Build IN clause with parameterized values for safety
            string tableName = new ApprovalProcessMember().es.Source;

            var sb = new System.Text.StringBuilder();
            // Only the table and column names are written into the SQL text. Each id becomes a
            // parameter, so three ids give IN (@p0,@p1,@p2).
            sb.AppendFormat("SELECT * FROM [{0}] WHERE [{1}] IN (",
                tableName,
                ApprovalProcessMemberMetadata.ColumnNames.ApprovalProcessId);

            var parameters = new EntitySpaces.Interfaces.esParameters();
            for (int i = 0; i < approvalProcessIds.Count; i++)
            {
                if (i > 0)
                    sb.Append(",");
                sb.AppendFormat("@p{0}", i);
                parameters.Add("p" + i, approvalProcessIds[i]);
            }
            sb.Append(")");

            result.Load(esQueryType.Text, sb.ToString(), parameters);

            return result;
        }

        /// <summary>
        /// Finds the step whose signature definition signature matches the source signature
        /// definition of the given session signatory signature.
        /// </summary>
        public bool LoadBySignatureSessionSignatorySignatureId(Guid signatureSessionSignatorySignatureId)
        {
            ApprovalProcessMemberQuery apmQuery = this.Query;
            SignatureSessionSignatorySignatureQuery ssssQuery = new SignatureSessionSignatorySignatureQuery("ssss");

            apmQuery.InnerJoin(ssssQuery).On(ssssQuery.SourceSignatureDefinitionSignatureId == apmQuery.ApprovalSignatureDefinitionSignatureId);
            apmQuery.Where(ssssQuery.Id.Equal(signatureSessionSignatorySignatureId));

            return this.Query.Load();
        }

        /// <summary>
		/// Saves the collection to the database.
		/// </summary>
		public override void Save()
        {
            //Show only deleted rows
            System.Data.DataViewRowState oldFilter = this.RowStateFilter;
            // The loop sees only deleted rows. Each one is restored so its Id can be read, and it
            // is marked deleted again after its associated records are removed.
            this.RowStateFilter = System.Data.DataViewRowState.Deleted;

            foreach (ApprovalProcessMember approvalProcessMember in this)
            {
                approvalProcessMember.RejectChanges();

                //Reload the member before marking it as deleted.  The RejectChanges() above has 
                //already removed WorkflowRules that were created and attached to the record via a 
                //WorkflowTriggerCollectionByApprovalProcessMemberId or 
                //WorkflowActionCollectionByApprovalProcessMemberId property getter.  So the 
                //RemoveAssociatedRecords method never got called for them.
                ApprovalProcessMember apm = new ApprovalProcessMember();
                // Reloaded from the database into a separate instance so the workflow collections
                // reflect the stored rows and not the rolled-back in-memory state.
                apm.LoadByPrimaryKey(approvalProcessMember.Id.Value);

                apm.RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
                apm.RemoveMessageTemplateAndWorkflowRecordsForArrivals();
                WorkflowRule.RemoveAssociatedRecords(apm.WorkflowTriggerCollectionByApprovalProcessMemberId, apm.WorkflowActionCollectionByApprovalProcessMemberId, new WorkflowTriggerUserCollection(), new WorkflowTriggerGroupCollection(), new WorkflowActionUserCollection(), new WorkflowActionGroupCollection());

                approvalProcessMember.MarkAsDeleted();
            }

            //Restore filter
            this.RowStateFilter = oldFilter;

            //Update the DeadlineIntervalInMinutes property
            foreach (ApprovalProcessMember member in this)
            {
                //If the underlying approval process has member-specific deadlines disabled, reset the member's 
                //deadline to the maximum values.
                if (!member.UpToApprovalProcessByApprovalProcessId.MemberDeadlinesEnabled)
                {
                    // When member deadlines are disabled on the process, every step gets the
                    // maximum deadline and an empty interval text.
                    member.DeadlineMultiplier = ApprovalProcess.MaxMultiplier;
                    member.DeadlineInterval = "";
                    member.DeadlineIntervalInMinutes = ApprovalProcess.MaxIntervalInMinutes;
                }
                else if(member.DeadlineIntervalAsEnum != null)
                    member.DeadlineIntervalInMinutes = WorkflowRule.AgeIntervalTypeInMinutes[member.DeadlineIntervalAsEnum.Value];
            }

            base.Save();
        }

        /// <summary>
        /// Return the number of approval process members associated with the given group.
        /// </summary>
        public static Int32 GetCountByGroup(Guid groupId)
        {
            // Filters on the GroupId column name from GroupMembershipMetadata, with the table
            // qualified by this collection's source. COUNT(*) gives 0 when nothing matches.
            ApprovalProcessMemberCollection memberColl = new ApprovalProcessMemberCollection();
            GroupMembership groupMem = new GroupMembership();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat("SELECT COUNT(*) FROM [{0}]", memberColl.es.Source);
            sb.AppendFormat(" WHERE [{0}].[{1}] = @groupId", memberColl.es.Source, GroupMembershipMetadata.ColumnNames.GroupId);

            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            parms.Add("groupId", groupId);

            return (Int32)memberColl.ExecuteScalar(esQueryType.Text, sb.ToString(), parms);
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="ApprovalProcessMemberCollection"/> class.
		/// </summary>		
		public ApprovalProcessMemberCollection()
		{
        }

        public static implicit operator List<ApprovalProcessMember>(ApprovalProcessMemberCollection coll)
		{
			List<ApprovalProcessMember> list = new List<ApprovalProcessMember>();
			
			foreach (ApprovalProcessMember emp in coll)
				list.Add(emp);
				
			return list;
		}

        override protected IMetadata Meta
        {
            get { return ApprovalProcessMemberMetadata.Meta(); }
        }

	
        override protected esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new ApprovalProcessMemberQuery();
			    this.InitQuery(query);
            }

			return this.query;
        }

        override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new ApprovalProcessMember(row);
		}
	
        override protected esEntity CreateEntity()
		{
			return new ApprovalProcessMember();
		}

				
		#region Query Logic
		
		private ApprovalProcessMemberQuery query;
		
        [BrowsableAttribute( false )]
        public ApprovalProcessMemberQuery Query
        {
            get
            {
				if(this.query == null)
				{
					this.query = new ApprovalProcessMemberQuery();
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
		public bool Load(ApprovalProcessMemberQuery query)
		{
            this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
		
		new public ApprovalProcessMember AddNew()
		{
			return this.AddNewEntity() as ApprovalProcessMember;
		}
		
		new public ApprovalProcessMember FindByPrimaryKey(System.Guid id)
        {
            return this.FindByPrimaryKey((object) id)  as ApprovalProcessMember;
        }

		#region IEnumerable<ApprovalProcessMember> Members

		IEnumerator<ApprovalProcessMember> System.Collections.Generic.IEnumerable<ApprovalProcessMember>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;
			
			foreach (ApprovalProcessMember emp in enumer)
				yield return emp;
		}

		#endregion

    }
}
