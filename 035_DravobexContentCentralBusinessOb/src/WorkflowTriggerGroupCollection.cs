/*
 * Holds a set of workflow trigger group rows on top of esWorkflowTriggerGroupCollection and gives
 * typed access to them. The base collection builds each row through CreateEntityForCollection or
 * CreateEntity. AddNew, FindByPrimaryKey and the generic enumerator cast the base results to
 * WorkflowTriggerGroup. As in the single entity, one lazily created query is shared by Query,
 * GetDynamicQuery and Load until QueryReset clears it.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [XmlType("WorkflowTriggerGroupCollection")]
    public class WorkflowTriggerGroupCollection : esWorkflowTriggerGroupCollection, IEnumerable<WorkflowTriggerGroup>
    {
        /// <summary>
        /// Cached query shared by Query, GetDynamicQuery and Load; null until first used or after
        /// QueryReset.
        /// </summary>
        private WorkflowTriggerGroupQuery query;

        public WorkflowTriggerGroupCollection()
        {
        }

        // This function allows us to take a strongly typed
        // WorkflowTriggerGroupCollection and store it in a var as
        // List<WorkflowTriggerGroup>
        public static implicit operator List<WorkflowTriggerGroup>(WorkflowTriggerGroupCollection coll)
        {
            // Builds a new list holding the same entities in enumeration order; a null collection
            // makes the foreach throw NullReferenceException.
            List<WorkflowTriggerGroup> list = new List<WorkflowTriggerGroup>();

            foreach (WorkflowTriggerGroup entity in coll)
            {
                list.Add(entity);
            }

            return list;
        }

        #region IMetadata Overrides

        protected override EntitySpaces.Interfaces.IMetadata Meta
        {
            get { return WorkflowTriggerGroupMetadata.Meta(); }
        }

        #endregion

        #region Query Logic

        /// <summary>
        /// Creates and initializes the shared query on first use, so it returns the same instance
        /// as Query.
        /// </summary>
        protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new WorkflowTriggerGroupQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Factory the base collection calls for each loaded row, so every stored item is a
        /// WorkflowTriggerGroup.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new WorkflowTriggerGroup(row);
        }

        /// <summary>
        /// Factory for a blank entity, used when a new row is added without a DataRow.
        /// </summary>
        protected override esEntity CreateEntity()
        {
            return new WorkflowTriggerGroup();
        }

        [System.ComponentModel.Browsable(false)]
        public WorkflowTriggerGroupQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new WorkflowTriggerGroupQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// The next Query access starts from a new query without the earlier conditions.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }
        /// <summary>
        /// Caches and initializes the caller's query, then loads the collection through it; the
        /// bool from Load is returned.
        /// </summary>
        public bool Load(WorkflowTriggerGroupQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        // EntitySpaces Override - We cast the return type on derived collections
        // to make it easier to work with the collections
        public new WorkflowTriggerGroup AddNew()
        {
            // The as cast yields null instead of throwing if the base ever returns another entity
            // type.
            WorkflowTriggerGroup entity = base.AddNewEntity() as WorkflowTriggerGroup;
            return entity;
        }

        // EntitySpaces Override - We cast the return type on derived collections
        // to make it easier to work with the collections
        public new WorkflowTriggerGroup FindByPrimaryKey(System.Guid id)
        {
            // Looks up an already loaded item by its Guid key; the cast returns null when the base
            // finds nothing.
            return base.FindByPrimaryKey(id) as WorkflowTriggerGroup;
        }

        System.Collections.Generic.IEnumerator<WorkflowTriggerGroup> System.Collections.Generic.IEnumerable<WorkflowTriggerGroup>.GetEnumerator()
        {
            // The cast to the non-generic IEnumerable reaches the base enumeration; calling the
            // generic GetEnumerator here would recurse into this method.
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
            System.Collections.IEnumerator baseEnumerator = enumerable.GetEnumerator();

            while (baseEnumerator.MoveNext())
            {
                // Items that are not WorkflowTriggerGroup come through as null rather than
                // stopping the loop.
                yield return baseEnumerator.Current as WorkflowTriggerGroup;
            }
        }

        #endregion
    }
}
