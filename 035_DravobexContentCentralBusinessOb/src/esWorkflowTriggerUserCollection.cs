/*
 * Abstract EntitySpaces collection of WorkflowTriggerUser rows. When the base collection hands it
 * a query through HookupQuery, InitQuery sends the loaded table back into this collection and
 * gives the query this collection's connection. The other members narrow the base entity
 * operations and the indexer to WorkflowTriggerUser.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Data;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;

    [Serializable]
    public abstract class esWorkflowTriggerUserCollection : EntitySpaces.Core.esEntityCollection
    {
        public esWorkflowTriggerUserCollection()
        {
        }

        protected override string GetCollectionName()
        {
            return "WorkflowTriggerUserCollection";
        }

        #region Query logic

        protected void InitQuery(esWorkflowTriggerUserQuery query)
        {
            // Loaded tables come back through OnQueryLoaded, which fills this collection rather
            // than a separate one.
            query.OnLoadDelegate = this.OnQueryLoaded;
            // The query runs on the collection's own connection, so both share the same connection
            // settings.
            query.es.Connection = ((IEntityCollection)this).Connection;
        }

        /// <summary>
        /// Unlike the single entity, which throws on more than one row, this accepts any number of
        /// rows. It returns false when the result is empty.
        /// </summary>
        protected bool OnQueryLoaded(DataTable table)
        {
            this.PopulateCollection(table);
            return this.RowCount > 0;
        }

        /// <summary>
        /// Will use the esDynamicQuery instance during the LoadAll, Load, and CreateInstance
        /// query operations to initialize a collection once the query has been performed.
        /// </summary>
        protected override void HookupQuery(esDynamicQuery query)
        {
            this.InitQuery(query as esWorkflowTriggerUserQuery);
        }
        #endregion
        
        public virtual WorkflowTriggerUser DetachEntity(WorkflowTriggerUser entity)
        {
            return base.DetachEntity(entity) as WorkflowTriggerUser;
        }
        
        public virtual WorkflowTriggerUser AttachEntity(WorkflowTriggerUser entity)
        {
            return base.AttachEntity(entity) as WorkflowTriggerUser;
        }
        
        public virtual void Combine(WorkflowTriggerUserCollection collection)
        {
            base.Combine(collection);
        }
        
        /// <summary>
        /// Hides the base indexer with a typed one. The as cast yields null rather than throwing
        /// for an element of another type.
        /// </summary>
        new public WorkflowTriggerUser this[int index]
        {
            get
            {
                return base[index] as WorkflowTriggerUser;
            }
        }
        
        public override Type GetEntityType()
        {
            return typeof(WorkflowTriggerUser);
        }
    }
}
