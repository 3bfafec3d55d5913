using System;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public partial class esSignatureSessionNotificationCollection : esEntityCollection
	{
		public esSignatureSessionNotificationCollection()
		{
			
		}

        #region Protected EntityCollection Overrides
		protected override string GetCollectionName()
		{
			return "SignatureSessionNotificationCollection";
		}	

		/// <summary>
		/// Called when a collection is loaded to setup a collection's encapsulated query. Since
		/// a Collection object takes as input a query, and returns a table object.
		/// It is necessary to have the collection setup the query that will be used to load
		/// the collection's encapsulated table. The purpose of this method is to initialize 
		/// that query with the provided.
		/// </summary>
		protected void InitQuery(esSignatureSessionNotificationQuery query)
		{
			// Routes the loaded table into this collection and runs the query on the collection's
			// own connection.
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}	
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			this.PopulateCollection(table);
			// An empty result loads nothing and returns false.
			return (this.RowCount > 0) ? true : false;
		}
		
		/// <summary>
		/// Called when a query gets associated with a collection. This allows us to predict 
		/// the execution of the query because we can intercept a query as it loaded. 
		/// We need to know if a query is a ProviderSpecific query in order to properly
		/// handle it.
		/// </summary>
		/// <param name="query"></param>
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The query must be an esSignatureSessionNotificationQuery. Any other type casts to
			// null, and InitQuery then throws NullReferenceException.
			this.InitQuery(query as esSignatureSessionNotificationQuery);
		}
		#endregion
			
		/// <summary>
		/// Detaches an entity from this collection. 
		/// </summary>
		/// <param name="entity"></param>
		///<returns>Entity if it is successfully detached, otherwise null</returns>
		public virtual SignatureSessionNotification DetachEntity(SignatureSessionNotification entity)
		{
			// Null when the base returns null or an entity of another type.
			return base.DetachEntity(entity) as SignatureSessionNotification;
		}
		
		/// <summary>
		/// Attaches an entity to this collection.
		/// </summary>
		/// <param name="entity"></param>
		///<returns>Entity if it is successfully attached, otherwise null</returns>
		public virtual SignatureSessionNotification AttachEntity(SignatureSessionNotification entity)
		{
			// Null when the base returns null or an entity of another type.
			return base.AttachEntity(entity) as SignatureSessionNotification;
		}
	
	    /// <summary>
		/// Necessary to allow the Business Layer to call protected injection methods on the collection from within assemblies.
		/// For instance, this is used by the AggregateCommand class.
		/// </summary>
		/// <param name="collection"></param>
		public virtual void Combine(SignatureSessionNotificationCollection collection)
		{
			base.Combine(collection);
		}
        
		/// <summary>
		/// Returns a reference to the entity at the specified index.
		/// </summary>
		/// <value>A reference SignatureSessionNotification instance.</value>
        new public SignatureSessionNotification this[int index]
        {
            // Returns null rather than throwing when the element at index is not a
            // SignatureSessionNotification.
            get { return base[index] as SignatureSessionNotification;}
        }
        
        /// <summary>
        /// Returns the Type of the Entity. Necessary for optimized hydration.
        /// </summary>
        /// <returns>Returns the Type of the Entity. Necessary for optimized hydration.</returns>
        public override Type GetEntityType()
        {
            // Rows are hydrated as SignatureSessionNotification.
            return typeof(SignatureSessionNotification);
        }
	}
}
