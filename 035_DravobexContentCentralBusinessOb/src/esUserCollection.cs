using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserCollection : esEntityCollection
	{
		public esUserCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "UserCollection";
		}

		#region Query Logic
		/// <summary>
		/// Binding the load callback and the collection's connection here is what makes a query's
		/// results land in this collection on the same connection.
		/// </summary>
		protected void InitQuery(esUserQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Load methods report true only when at least one row was loaded, so false means an
			// empty result rather than an error.
			return this.RowCount > 0;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for a query of another type, so only user queries can be
			// hooked up.
			this.InitQuery(query as esUserQuery);
		}
		#endregion
		
		#region Methods
        /// <summary>
        /// Detaches the specified entity from the current collection, if it exists.
        /// </summary>
        /// <param name="entity">Any instance of User or an esUser.</param>
        /// <returns>The detached User entity.</returns>
        public virtual User DetachEntity(User entity)
        {
            return base.DetachEntity(entity) as User;
        }
		
		/// <summary>
		/// Attaches the specified entity to the current entity collection.
		/// </summary>
		/// <param name="entity">Any instance of User or an esUser.</param>
		/// <returns>The attached User entity.</returns>
		public virtual User AttachEntity(User entity)
		{
			return base.AttachEntity(entity) as User;
		}
		
		/// <summary>
		/// Combines this collection with the source collection, if not already in this collection based
        /// on the primary key.
		/// </summary>	
        /// <param name="collection">The source collection to combine.</param>
		public virtual void Combine(UserCollection collection)
		{
			base.Combine(collection);
		}
		#endregion
		
		#region Properties
		
	    public User this[int index] 
	    {
			get 
			{ 
                return base[index] as User;
			}
		}
		
        /// <summary>Gets the type of the Entity Collection's Entity.</summary>
        /// <returns>The <see cref="System.Type"/> of the Entity Collection's Entity.</returns>
        public override Type GetEntityType()
        {
            return typeof(User);
        }		
		#endregion
	}
}
