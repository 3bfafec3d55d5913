/*
 * Keeps a set of workflow trigger user rows on top of esWorkflowTriggerUserCollection and exposes
 * them with their concrete type. Rows are created by the base through CreateEntityForCollection
 * for loaded data and CreateEntity for new ones. AddNew, FindByPrimaryKey and the generic
 * enumerator cast base results to WorkflowTriggerUser. Query, GetDynamicQuery and Load share one
 * lazily created query until QueryReset clears it.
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
    [XmlType("WorkflowTriggerUserCollection")]
    public class WorkflowTriggerUserCollection : esWorkflowTriggerUserCollection, IEnumerable<WorkflowTriggerUser>
    {
        /// <summary>
        /// Query shared by Query, GetDynamicQuery and Load; null before first use and after
        /// QueryReset.
        /// </summary>
        private WorkflowTriggerUserQuery query;

        public WorkflowTriggerUserCollection()
        {
        }

        // This function allows us to take a strongly typed
        // WorkflowTriggerUserCollection and store it in a var as
        // List<WorkflowTriggerUser>
        public static implicit operator List<WorkflowTriggerUser>(WorkflowTriggerUserCollection coll)
        {
            // Copies the entities into a new list in enumeration order; passing null makes the
            // foreach throw NullReferenceException.
            List<WorkflowTriggerUser> list = new List<WorkflowTriggerUser>();

            foreach (WorkflowTriggerUser entity in coll)
            {
                list.Add(entity);
            }

            return list;
        }

        #region IMetadata Overrides

        protected override EntitySpaces.Interfaces.IMetadata Meta
        {
            get { return WorkflowTriggerUserMetadata.Meta(); }
        }

        #endregion

        #region Query Logic

        /// <summary>
        /// Creates the shared query on first call, so it returns the same instance as Query.
        /// </summary>
        protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new WorkflowTriggerUserQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Called by the base for each loaded row, so stored items are WorkflowTriggerUser objects.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new WorkflowTriggerUser(row);
        }

        /// <summary>
        /// Produces a blank entity for rows added without a DataRow.
        /// </summary>
        protected override esEntity CreateEntity()
        {
            return new WorkflowTriggerUser();
        }

        [System.ComponentModel.Browsable(false)]
        public WorkflowTriggerUserQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new WorkflowTriggerUserQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// Forces Query to start over with a new query next time.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }
        /// <summary>
        /// Caches and initializes the caller's query, then loads through it and returns the bool
        /// from Load.
        /// </summary>
        public bool Load(WorkflowTriggerUserQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        // EntitySpaces Override - We cast the return type on derived collections
        // to make it easier to work with the collections
        public new WorkflowTriggerUser AddNew()
        {
            // The as cast gives null instead of an exception if the base returns another type.
            WorkflowTriggerUser entity = base.AddNewEntity() as WorkflowTriggerUser;
            return entity;
        }

        // EntitySpaces Override - We cast the return type on derived collections
        // to make it easier to work with the collections
        public new WorkflowTriggerUser FindByPrimaryKey(System.Guid id)
        {
            // Searches only the loaded items by Guid key; returns null when nothing matches.
            return base.FindByPrimaryKey(id) as WorkflowTriggerUser;
        }

        System.Collections.Generic.IEnumerator<WorkflowTriggerUser> System.Collections.Generic.IEnumerable<WorkflowTriggerUser>.GetEnumerator()
        {
            // The non-generic cast reaches the base enumerator; calling the generic GetEnumerator
            // here would call this same method.
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
            System.Collections.IEnumerator baseEnumerator = enumerable.GetEnumerator();

            while (baseEnumerator.MoveNext())
            {
                // Items of any other type are yielded as null.
                yield return baseEnumerator.Current as WorkflowTriggerUser;
            }
        }

        #endregion
    }
}
