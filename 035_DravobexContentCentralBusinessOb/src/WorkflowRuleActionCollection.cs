/*
 * Typed collection of workflow rule action entities. It loads rows through a lazily created
 * WorkflowRuleActionQuery and builds a WorkflowRuleAction for each row, and it offers typed
 * enumeration, lookup and conversion to List. The query object is cached and shared by Query,
 * GetDynamicQuery and Load until QueryReset clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [System.Xml.Serialization.XmlType("WorkflowRuleActionCollection")]
    public class WorkflowRuleActionCollection : esWorkflowRuleActionCollection, IEnumerable<WorkflowRuleAction>
    {
        private WorkflowRuleActionQuery query;

        /// <summary>
        /// Adds a filter for one rule and an ascending ItemOrder sort to the cached query from
        /// Query, then returns the result of Load.
        /// </summary>
        public bool LoadByWorkflowRuleInOrder(Guid workflowRuleId)
        {
            this.Query.Where(this.Query.WorkflowRuleId.Equal(workflowRuleId));
            this.Query.OrderBy(Query.ItemOrder.Ascending);
            return this.Query.Load();
        }
        
        /// <summary>
        /// Counts rows pointing at one action without loading them. A throwaway entity supplies a
        /// query, CountAll turns it into a count, and ExecuteScalar returns that count, 0 when no
        /// row matches.
        /// </summary>
        public static int GetCountByWorkflowAction(Guid workflowActionId)
        {
            WorkflowRuleAction actual = new WorkflowRuleAction();
            WorkflowRuleActionQuery query = actual.Query;
            query.Where(query.WorkflowActionId.Equal(workflowActionId));
            query.es.CountAll = true;
            return (int)query.ExecuteScalar();
        }

        #region Housekeeping

        public WorkflowRuleActionCollection()
        {

        }

        public static implicit operator List<WorkflowRuleAction>(WorkflowRuleActionCollection coll)
        {
            // The new list holds the same entity references, so a change made through either one
            // shows in both.
            List<WorkflowRuleAction> list = new List<WorkflowRuleAction>();
            foreach (WorkflowRuleAction emp in coll)
            {
                list.Add(emp);
            }
            return list;
        }

        protected override IMetadata Meta
        {
            get { return WorkflowRuleActionMetadata.Meta(); }
        }

        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new WorkflowRuleActionQuery();
                this.InitQuery(query);
            }

            return this.query;
        }

        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new WorkflowRuleAction(row);
        }

        protected override esEntity CreateEntity()
        {
            return new WorkflowRuleAction();
        }

        [System.ComponentModel.Browsable(false)]
        public WorkflowRuleActionQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new WorkflowRuleActionQuery();
                    InitQuery(query);
                }

                return this.query;
            }
        }

        public void QueryReset()
        {
            this.query = null;
        }

        public bool Load(WorkflowRuleActionQuery query)
        {
            this.query = query;
            InitQuery(this.query);
            return this.Query.Load();
        }

        public new WorkflowRuleAction AddNew()
        {
            // Returns null if the base creates something other than a WorkflowRuleAction.
            WorkflowRuleAction entity = base.AddNewEntity() as WorkflowRuleAction;

            return entity;
        }

        public new WorkflowRuleAction FindByPrimaryKey(Guid id)
        {
            return base.FindByPrimaryKey(id) as WorkflowRuleAction;
        }

        #endregion

        IEnumerator<WorkflowRuleAction> IEnumerable<WorkflowRuleAction>.GetEnumerator()
        {
            // Casting to the non-generic interface reaches the base enumerator rather than this
            // method; any item not of this type comes out as null.
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
            var enumerator = enumerable.GetEnumerator();
            while (enumerator.MoveNext())
            {
                yield return enumerator.Current as WorkflowRuleAction;
            }
        }
    }
}
