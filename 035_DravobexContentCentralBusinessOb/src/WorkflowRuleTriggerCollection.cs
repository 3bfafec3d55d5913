/*
 * Loads WorkflowRuleTrigger rows through the EntitySpaces base collection. It does this either
 * with hand-built SQL that joins each row to its rule and trigger tables, or through a lazily
 * created typed query object. The two SQL loaders share the same joins and rule-boolean filter.
 * They differ only in matching unscheduled triggers of one type and subtype, or every scheduled
 * trigger. The query field is shared by Query, GetDynamicQuery and Load(query), so whichever runs
 * first fixes the instance the others reuse until QueryReset clears it.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("WorkflowRuleTriggerCollection")]	
	public class WorkflowRuleTriggerCollection : esWorkflowRuleTriggerCollection, System.Collections.Generic.IEnumerable<WorkflowRuleTrigger>
	{
        private WorkflowRuleTriggerQuery query;

		/// <summary>
		/// Selects only this table's columns, so each result row becomes one WorkflowRuleTrigger
		/// even though two other tables are joined in. A row passes the rule test when its rule's
		/// TriggerBoolean is null, equals the OR value, or equals the AND value and names this very
		/// row as its primary trigger. So an AND rule yields at most its primary trigger row, not
		/// one row per trigger. Returns the base Load result.
		/// </summary>
		public bool LoadForLiveEventProcessing(string typeName, string subTypeName)
		{
            // These instances are created only to read their es.Source table names for the joins
            // and filters.
            WorkflowRule workflowRule = new WorkflowRule();
            WorkflowTrigger wfTrigger = new WorkflowTrigger();
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.AppendFormat("SELECT [{0}].* FROM ", es.Source);
            sql.AppendFormat("[{0}]", es.Source);
                sql.AppendFormat(" INNER JOIN [{0}] ON ", workflowRule.es.Source);
                sql.AppendFormat("[{0}].[{2}] = [{1}].[{3}]",
                    this.es.Source, workflowRule.es.Source,
                    WorkflowRuleTriggerMetadata.ColumnNames.WorkflowRuleId,
                    WorkflowRuleMetadata.ColumnNames.Id
                    );
                sql.AppendFormat(" INNER JOIN [{0}] ON ", wfTrigger.es.Source);
                sql.AppendFormat("[{0}].[{2}] = [{1}].[{3}]",
                    this.es.Source, wfTrigger.es.Source,
                    WorkflowRuleTriggerMetadata.ColumnNames.WorkflowTriggerId,
                    WorkflowTriggerMetadata.ColumnNames.Id
                    );
                // This opening parenthesis is closed by the second ')' of the next fragment,
                // keeping the three-way rule test grouped apart from the type, subtype and
                // IsScheduled conditions ANDed after it.
                sql.AppendFormat(" WHERE ([{0}].[{1}] IS NULL OR [{0}].[{1}] = @booleanOR",
                    workflowRule.es.Source, WorkflowRuleMetadata.ColumnNames.TriggerBoolean);
                sql.AppendFormat("  OR ([{0}].[{1}] = @booleanAND AND [{0}].[{2}] = [{3}].[{4}]))",
                    workflowRule.es.Source, WorkflowRuleMetadata.ColumnNames.TriggerBoolean,
                    WorkflowRuleMetadata.ColumnNames.PrimaryWorkflowRuleTriggerId,
                    this.es.Source, WorkflowRuleTriggerMetadata.ColumnNames.Id
                    );
                sql.AppendFormat(" AND [{0}].[{1}] = @type",
                   wfTrigger.es.Source, WorkflowTriggerMetadata.ColumnNames.Type
                   );
                sql.AppendFormat(" AND [{0}].[{1}] = @subType",
                    wfTrigger.es.Source, WorkflowTriggerMetadata.ColumnNames.SubType
                    );
                // IsScheduled = 0 limits this load to unscheduled trigger definitions, the
                // complement of LoadForScheduledProcessing.
                sql.AppendFormat("  AND [{0}].[{1}] = 0",
                    wfTrigger.es.Source, WorkflowTriggerMetadata.ColumnNames.IsScheduled
                    );

            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            parms.Add("type", typeName);
            parms.Add("subType", subTypeName);
            // The enum names are bound as text, so TriggerBoolean is compared with the strings of
            // the OR and AND members.
            parms.Add("booleanOR", WorkflowRule.BooleanType.OR.ToString());
            parms.Add("booleanAND", WorkflowRule.BooleanType.AND.ToString());
            return this.Load(EntitySpaces.Interfaces.esQueryType.Text, sql.ToString(), parms);
		}
        /// <summary>
        /// Uses the same joins and rule-boolean filter as LoadForLiveEventProcessing, but has no
        /// type or subtype test and requires IsScheduled = 1. It therefore returns every scheduled
        /// trigger row that passes the rule test.
        /// </summary>
        public bool LoadForScheduledProcessing()
		{
            WorkflowRule workflowRule = new WorkflowRule();
            WorkflowTrigger wfTrigger = new WorkflowTrigger();
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.AppendFormat("SELECT [{0}].* FROM ", es.Source);
            sql.AppendFormat("[{0}]", es.Source);
                sql.AppendFormat(" INNER JOIN [{0}] ON ", workflowRule.es.Source);
                sql.AppendFormat("[{0}].[{2}] = [{1}].[{3}]",
                    this.es.Source, workflowRule.es.Source,
                    WorkflowRuleTriggerMetadata.ColumnNames.WorkflowRuleId,
                    WorkflowRuleMetadata.ColumnNames.Id
                    );
                sql.AppendFormat(" INNER JOIN [{0}] ON ", wfTrigger.es.Source);
                sql.AppendFormat("[{0}].[{2}] = [{1}].[{3}]",
                    this.es.Source, wfTrigger.es.Source,
                    WorkflowRuleTriggerMetadata.ColumnNames.WorkflowTriggerId,
                    WorkflowTriggerMetadata.ColumnNames.Id
                    );
                sql.AppendFormat(" WHERE ([{0}].[{1}] IS NULL OR [{0}].[{1}] = @booleanOR",
                    workflowRule.es.Source, WorkflowRuleMetadata.ColumnNames.TriggerBoolean);
                sql.AppendFormat("   OR ([{0}].[{1}] = @booleanAND AND [{0}].[{2}] = [{3}].[{4}]))",
                    workflowRule.es.Source, WorkflowRuleMetadata.ColumnNames.TriggerBoolean,
                    WorkflowRuleMetadata.ColumnNames.PrimaryWorkflowRuleTriggerId,
                    this.es.Source, WorkflowRuleTriggerMetadata.ColumnNames.Id
                    );
                sql.AppendFormat("  AND [{0}].[{1}] = 1",
                    wfTrigger.es.Source, WorkflowTriggerMetadata.ColumnNames.IsScheduled
                    );

            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            parms.Add("booleanOR", WorkflowRule.BooleanType.OR.ToString());
            parms.Add("booleanAND", WorkflowRule.BooleanType.AND.ToString());
            return this.Load(EntitySpaces.Interfaces.esQueryType.Text, sql.ToString(), parms);
        }
        #region static methods
        /// <summary>
        /// Builds its query on a new entity rather than on a collection, so the count does not
        /// depend on any loaded state. CountAll turns the select into a count of rows whose
        /// WorkflowTriggerId matches, and the scalar is cast to int.
        /// </summary>
        public static int GetCountByWorkflowTrigger(Guid workflowTriggerId)
        {
            var rt = new WorkflowRuleTrigger();
            var query = rt.Query;
            query.Where(query.WorkflowTriggerId.Equal(workflowTriggerId));
            query.es.CountAll = true;
            return (int)query.ExecuteScalar();
        }
        #endregion

        #region implicit operators
        /// <summary>
        /// Copies the entities present at conversion time into a new list, so entities added to or
        /// removed from the collection afterwards do not show up in it.
        /// </summary>
        public static implicit operator List<WorkflowRuleTrigger>(WorkflowRuleTriggerCollection coll)
		{
			List<WorkflowRuleTrigger> list = new List<WorkflowRuleTrigger>();
			
			foreach (WorkflowRuleTrigger emp in coll)
				list.Add(emp);
				
			return list;
		}
			   #endregion
		
		#region overrides
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return WorkflowRuleTriggerMetadata.Meta(); }
        }

        /// <summary>
        /// Lazily creates and initialises the same shared field that the Query property returns, so
        /// both paths build their conditions on one instance.
        /// </summary>
        protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new WorkflowRuleTriggerQuery();
                InitQuery(this.query);
            }
            return this.query;
        }

        protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row) { return new WorkflowRuleTrigger(row); }

		protected override EntitySpaces.Core.esEntity CreateEntity() { return new WorkflowRuleTrigger(); }
		#endregion
		
		 
		#region Query Logic
        [System.ComponentModel.Browsable(false)]
        public WorkflowRuleTriggerQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new WorkflowRuleTriggerQuery();
                    this.InitQuery(this.query);
                }

                return this.query;
            }
        }

		/// <summary>
		/// Clearing the field makes the next Query or GetDynamicQuery call build and initialise a
		/// fresh query, dropping earlier conditions.
		/// </summary>
		public void QueryReset()
		{
            this.query = null;
		}
		
		/// <summary>
		/// Adopts the caller's query as the shared one before initialising it, so Query.Load runs
		/// it and later Query access returns that same object.
		/// </summary>
		public bool Load(WorkflowRuleTriggerQuery query)
		{
            this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}
		
		 
		#endregion

		public WorkflowRuleTrigger AddNew()
		{
			// The as-cast yields null instead of throwing if the new entity is not a
			// WorkflowRuleTrigger.
			WorkflowRuleTrigger entity = base.AddNewEntity() as WorkflowRuleTrigger;
			return entity;
		}
		
        #region Explictly Typed Methods - Find and IQueryable
		
		#region Find By Primary Key
		/// <summary>
		/// Finds a single object by Primary Key.
		/// </summary>
		/// <param name="id"></param>
		/// <returns>Returns an instance of <c>WorkflowRuleTrigger</c> if found, otherwise <c>null</c></returns>
        public WorkflowRuleTrigger FindByPrimaryKey(System.Guid id)
		{
			// Uses the same null-on-mismatch cast as AddNew.
			return base.FindByPrimaryKey(id) as WorkflowRuleTrigger;
		}
	
		#endregion
		#endregion
	
		#region IEnumerable<WorkflowRuleTrigger> Members

		/// <summary>
		/// Wraps the base collection's non-generic enumerator. Items that are not
		/// WorkflowRuleTrigger come out as null rather than raising an error.
		/// </summary>
		System.Collections.Generic.IEnumerator<WorkflowRuleTrigger> System.Collections.Generic.IEnumerable<WorkflowRuleTrigger>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator iterator = enumerable.GetEnumerator();
			while (iterator.MoveNext())
				yield return iterator.Current as WorkflowRuleTrigger;
		}

		#endregion
		
	}
}
