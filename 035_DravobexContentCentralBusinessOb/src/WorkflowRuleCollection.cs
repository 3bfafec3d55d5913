/*
 * Typed collection of workflow rules. Besides the usual lazily cached WorkflowRuleQuery, it loads
 * and deletes rows with hand-built SQL text. Table names in that text come from the es.Source of
 * throwaway WorkflowRuleTrigger, WorkflowTrigger, Catalog and DocType instances, and each caller
 * value goes in as an esParameters entry rather than into the string. The raw-SQL methods
 * inner-join each rule to its primary rule trigger and then to its workflow trigger, so a rule
 * lacking either never appears. GenerateWhereConjunction lets LoadCustom combine optional
 * conditions in any mix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [System.Xml.Serialization.XmlType("WorkflowRuleCollection")]
    public class WorkflowRuleCollection : esWorkflowRuleCollection, IEnumerable<WorkflowRule>
    {
        private WorkflowRuleQuery query;

        #region LoadGlobalByPrimaryWorkflowTriggerDocType
        
        /// <summary>
        /// Loads rules whose own DocTypeId is NULL but whose primary trigger's WorkflowTrigger has
        /// DocTypeId equal to docTypeId. It returns the result of base.Load and does not use the
        /// cached Query object.
        /// </summary>
        public bool LoadGlobalByPrimaryWorkflowTriggerDocType(Guid docTypeId)
        {
            WorkflowRuleTrigger workflowRuleTrigger = new WorkflowRuleTrigger();
            WorkflowTrigger workflowTrigger = new WorkflowTrigger();
            StringBuilder sqlText = new StringBuilder();
            // Selects only this table's columns, so each row maps onto a WorkflowRule.
            sqlText.AppendFormat("SELECT [{0}].* FROM [{0}]", this.es.Source);
            sqlText.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                workflowRuleTrigger.es.Source, this.es.Source,
                "PrimaryWorkflowRuleTriggerId",
                "Id");
            sqlText.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                workflowTrigger.es.Source, workflowRuleTrigger.es.Source,
                "WorkflowTriggerId",
                "Id");
            sqlText.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId",
                workflowTrigger.es.Source,
                "DocTypeId");
            sqlText.AppendFormat("  AND [{0}].[{1}] IS NULL",
                this.es.Source,
                "DocTypeId");
            
            esParameters parameters = new esParameters();
            parameters.Add("docTypeId", docTypeId);
            return base.Load(esQueryType.SQL, sqlText.ToString(), parameters);
        }
        
        /// <summary>
        /// Runs the same joins and filter as LoadGlobalByPrimaryWorkflowTriggerDocType as a DELETE
        /// in the database. No rows are loaded and no collection in memory is updated.
        /// </summary>
        public static void DeleteGlobalByPrimaryWorkflowTriggerDocType(Guid docTypeId)
        {
            WorkflowRuleCollection workflowRuleCollection = new WorkflowRuleCollection();
            WorkflowRuleTrigger workflowRuleTrigger = new WorkflowRuleTrigger();
            WorkflowTrigger workflowTrigger = new WorkflowTrigger();
            StringBuilder sqlText = new StringBuilder();
            // In this DELETE ... FROM ... JOIN form, a Transact-SQL construct, the rules table is
            // the delete target and the second FROM carries the joins.
            sqlText.AppendFormat("DELETE FROM [{0}]", workflowRuleCollection.es.Source);
            sqlText.AppendFormat(" FROM [{0}]", workflowRuleCollection.es.Source);
            sqlText.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                workflowRuleTrigger.es.Source, workflowRuleCollection.es.Source,
                "PrimaryWorkflowRuleTriggerId",
                "Id");
            sqlText.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                workflowTrigger.es.Source, workflowRuleTrigger.es.Source,
                "WorkflowTriggerId",
                "Id");
            sqlText.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId",
                workflowTrigger.es.Source,
                "DocTypeId");
            sqlText.AppendFormat("  AND [{0}].[{1}] IS NULL",
                workflowRuleCollection.es.Source,
                "DocTypeId");
            
            esParameters parameters = new esParameters();
            parameters.Add("docTypeId", docTypeId);
            workflowRuleCollection.ExecuteNonQuery(
                esQueryType.SQL, sqlText.ToString(), parameters);
        }
        
        #endregion

        #region LoadCustom
        
        /// <summary>
        /// Each set argument adds one condition, and all conditions are joined with AND. catalogId
        /// tests the trigger's CatalogId, but docTypeId tests the rule's own DocTypeId. type and
        /// subType test the trigger. isDocTypeScope and hidePreBuilt require the rule flags
        /// HideFromDocTypeScope and DisableUIEdit to be 0. loadForGlobal requires a trigger with
        /// neither doc type nor catalog.
        /// </summary>
        public bool LoadCustom(Guid? catalogId, Guid? docTypeId, bool loadAll, bool loadForGlobal, bool isDocTypeScope,
            string type, string subType, string textFilter, bool hidePreBuilt)
        {
            WorkflowRuleTrigger workflowRuleTrigger = new WorkflowRuleTrigger();
            WorkflowTrigger workflowTrigger = new WorkflowTrigger();
            Catalog catalog = new Catalog();
            DocType docType = new DocType();
            StringBuilder sqlText = new StringBuilder();
            sqlText.AppendFormat("SELECT [{0}].* FROM [{0}]", this.es.Source);
            sqlText.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                workflowRuleTrigger.es.Source, this.es.Source,
                "PrimaryWorkflowRuleTriggerId",
                "Id");
            sqlText.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                workflowTrigger.es.Source, workflowRuleTrigger.es.Source,
                "WorkflowTriggerId",
                "Id");
            // Outer joins keep rules whose trigger has no doc type or catalog; these two tables
            // are read only by ORDER BY.
            sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                docType.es.Source, workflowTrigger.es.Source,
                "DocTypeId", "Id");
            sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                catalog.es.Source, docType.es.Source,
                "CatalogId", "Id");
            // The WHERE keyword is written when loadAll is false, a text filter is given, or
            // hidePreBuilt is set; each condition below is added by its own argument.
            if (!loadAll || !string.IsNullOrEmpty(textFilter) || hidePreBuilt) sqlText.Append(" WHERE ");
            // Passed by reference to GenerateWhereConjunction; false until the first condition is
            // written.
            bool startedWhereClause = false;
            // Example: with catalogId and type "A" set, nothing else, and loadAll false, the text
            // becomes " WHERE [trigger].[CatalogId] = @catalogId AND [trigger].[Type] = @type".
            // The first conjunction call returns "" and the second returns " AND ".
            if (catalogId.HasValue)
            {
                sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
                sqlText.AppendFormat("[{0}].[{1}] = @catalogId",
                    workflowTrigger.es.Source, "CatalogId");
            }
            if (docTypeId.HasValue)
            {
                sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
                sqlText.AppendFormat("[{0}].[{1}] = @docTypeId",
                    this.es.Source, "DocTypeId");
            }
            if (isDocTypeScope)
            {
                sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
                sqlText.AppendFormat("[{0}].[{1}] = 0",
                    this.es.Source, "HideFromDocTypeScope");
            }
            if (loadForGlobal)
            {
                sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
                // The parentheses keep both IS NULL tests together as one condition among the
                // ANDs.
                sqlText.AppendFormat("([{0}].[{1}] IS NULL AND [{0}].[{2}] IS NULL)",
                    workflowTrigger.es.Source,
                    "DocTypeId",
                    "CatalogId");
            }
            if (!string.IsNullOrEmpty(type))
            {
                sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
                sqlText.AppendFormat("[{0}].[{1}] = @type",
                    workflowTrigger.es.Source, "Type");
            }
            if (!string.IsNullOrEmpty(subType))
            {
                sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
                sqlText.AppendFormat("[{0}].[{1}] = @subType",
                    workflowTrigger.es.Source, "SubType");
            }
            if (!string.IsNullOrEmpty(textFilter))
            {
                sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
                // Matches the text anywhere in the rule's or the trigger's name or description;
                // the % wrapping is added below, where the parameter is created.
                sqlText.AppendFormat("([{0}].[{1}] LIKE @textFilter OR [{0}].[{2}] LIKE @textFilter OR [{3}].[{4}] LIKE @textFilter OR [{3}].[{5}] LIKE @textFilter)",
                    this.es.Source, "Name", "Description",
                    workflowTrigger.es.Source, "Name", "Description");
            }
            if (hidePreBuilt)
            {
                sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
                sqlText.AppendFormat("[{0}].[{1}] = 0", this.es.Source, "DisableUIEdit");
            }
            // Sorts by catalog name, doc type name, rule name, then rule description.
            sqlText.AppendFormat(" ORDER BY [{0}].[{1}], [{2}].[{3}], [{4}].[{5}], [{4}].[{6}]",
                catalog.es.Source, "Name",
                docType.es.Source, "Name",
                this.es.Source, "Name", "Description");
            
            esParameters parameters = new esParameters();
            // Parameters are added only for conditions that reference them; the flag conditions
            // use a literal 0 or IS NULL and need none.
            if (catalogId.HasValue) parameters.Add("catalogId", catalogId);
            if (docTypeId.HasValue) parameters.Add("docTypeId", docTypeId);
            if (!string.IsNullOrEmpty(type)) parameters.Add("type", type);
            if (!string.IsNullOrEmpty(subType)) parameters.Add("subType", subType);
            if (!string.IsNullOrEmpty(textFilter))
            {
                // Example: "inv" becomes "%inv%", so LIKE finds it at any position.
                textFilter = "%" + textFilter + "%";
                parameters.Add("textFilter", textFilter);
            }
            return base.Load(esQueryType.SQL, sqlText.ToString(), parameters);
        }
        
        /// <summary>
        /// Returns "" for the first condition and sets the flag, then " AND " for every later one;
        /// the caller's ref bool carries the state between calls.
        /// </summary>
        public string GenerateWhereConjunction(ref bool startedWhereClause)
        {
            if (startedWhereClause)
            {
                return " AND ";
            }
            else
            {
                startedWhereClause = true;
                return "";
            }
        }
        
        #endregion

        public bool LoadByDescription(string description)
        {
            // Exact equality match on Description through the cached query.
            Query.Where(Query.Description.Equal(description));
            return Query.Load();
        }

        #region Housekeeping

        public WorkflowRuleCollection()
        {

        }

        public static implicit operator List<WorkflowRule>(WorkflowRuleCollection coll)
        {
            // The new list holds the same entity references, not copies.
            List<WorkflowRule> list = new List<WorkflowRule>();
            foreach (WorkflowRule emp in coll)
            {
                list.Add(emp);
            }
            return list;
        }

        protected override IMetadata Meta
        {
            get { return WorkflowRuleMetadata.Meta(); }
        }

        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new WorkflowRuleQuery();
                this.InitQuery(query);
            }

            return this.query;
        }

        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new WorkflowRule(row);
        }

        protected override esEntity CreateEntity()
        {
            return new WorkflowRule();
        }

        [System.ComponentModel.Browsable(false)]
        public WorkflowRuleQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new WorkflowRuleQuery();
                    InitQuery(query);
                }

                return this.query;
            }
        }

        public void QueryReset()
        {
            this.query = null;
        }

        public bool Load(WorkflowRuleQuery query)
        {
            this.query = query;
            InitQuery(this.query);
            return this.Query.Load();
        }

        public new WorkflowRule AddNew()
        {
            // Returns null if the base creates something other than a WorkflowRule.
            WorkflowRule entity = base.AddNewEntity() as WorkflowRule;

            return entity;
        }

        public new WorkflowRule FindByPrimaryKey(Guid id)
        {
            return base.FindByPrimaryKey(id) as WorkflowRule;
        }

        #endregion

        IEnumerator<WorkflowRule> IEnumerable<WorkflowRule>.GetEnumerator()
        {
            // Casting to the non-generic interface reaches the base enumerator rather than this
            // method; any item not of this type comes out as null.
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
            var enumerator = enumerable.GetEnumerator();
            while (enumerator.MoveNext())
            {
                yield return enumerator.Current as WorkflowRule;
            }
        }
    }
}
