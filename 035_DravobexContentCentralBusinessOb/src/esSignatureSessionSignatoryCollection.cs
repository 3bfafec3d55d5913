using System;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public partial class esSignatureSessionSignatoryCollection : esEntityCollection
	{
		public esSignatureSessionSignatoryCollection()
		{
			
		}

        #region Protected EntityCollection Overrides
		protected override string GetCollectionName()
		{
			return "SignatureSessionSignatoryCollection";
		}	

		/// <summary>
		/// Called when a collection is loaded to setup a collection's encapsulated query. Since
		/// a Collection object takes as input a query, and returns a table object.
		/// It is necessary to have the collection setup the query that will be used to load
		/// the collection's encapsulated table. The purpose of this method is to initialize 
		/// that query with the provided.
		/// </summary>
		protected void InitQuery(esSignatureSessionSignatoryQuery query)
		{
			// The loaded table fills this collection, and the query runs on the collection's
			// connection.
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}	
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			this.PopulateCollection(table);
			// False when no rows came back.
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
			// Only an esSignatureSessionSignatoryQuery works here. Another type casts to null, and
			// InitQuery then throws NullReferenceException.
			this.InitQuery(query as esSignatureSessionSignatoryQuery);
		}
		#endregion
			
		/// <summary>
		/// Detaches an entity from this collection. 
		/// </summary>
		/// <param name="entity"></param>
		///<returns>Entity if it is successfully detached, otherwise null</returns>
		public virtual SignatureSessionSignatory DetachEntity(SignatureSessionSignatory entity)
		{
			// Null when the base returns null or an entity of another type.
			return base.DetachEntity(entity) as SignatureSessionSignatory;
		}
		
		/// <summary>
		/// Attaches an entity to this collection.
		/// </summary>
		/// <param name="entity"></param>
		///<returns>Entity if it is successfully attached, otherwise null</returns>
		public virtual SignatureSessionSignatory AttachEntity(SignatureSessionSignatory entity)
		{
			// Null when the base returns null or an entity of another type.
			return base.AttachEntity(entity) as SignatureSessionSignatory;
		}
	
	    /// <summary>
		/// Necessary to allow the Business Layer to call protected injection methods on the collection from within assemblies.
		/// For instance, this is used by the AggregateCommand class.
		/// </summary>
		/// <param name="collection"></param>
		public virtual void Combine(SignatureSessionSignatoryCollection collection)
		{
			base.Combine(collection);
		}
  
		/// <summary>
		/// Returns a reference to the entity at the specified index.
		/// </summary>
		/// <value>A reference SignatureSessionSignatory instance.</value>
        new public SignatureSessionSignatory this[int index]
        {
            // Returns null rather than throwing when the element is not a
            // SignatureSessionSignatory.
            get { return base[index] as SignatureSessionSignatory;}
        }
           
        /// <summary>
        /// Returns the Type of the Entity. Necessary for optimized hydration.
        /// </summary>
        /// <returns>Returns the Type of the Entity. Necessary for optimized hydration.</returns>
        public override Type GetEntityType()
        {
            // Rows are hydrated as SignatureSessionSignatory.
            return typeof(SignatureSessionSignatory);
        }
	}
}
