using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserMenuItemCollection : esEntityCollection
	{
		public esUserMenuItemCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "UserMenuItemCollection";
		}

		#region Query Logic
		/// <summary>
		/// Binding the load callback and the collection's connection lets a loaded query fill this
		/// collection on the same connection.
		/// </summary>
		protected void InitQuery(esUserMenuItemQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when rows were loaded, so an empty result is reported as false
			// rather than as an error.
			return this.RowCount > 0;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// A query of any other type becomes null through the as cast, so only menu item
			// queries are meant to be hooked up here.
			this.InitQuery(query as esUserMenuItemQuery);
		}
		#endregion
		
		#region Methods
        /// <summary>
        /// Detaches the specified entity from the current collection, if it exists.
        /// </summary>
        /// <param name="entity">Any instance of UserMenuItem or an esUserMenuItem.</param>
        /// <returns>The detached UserMenuItem entity.</returns>
        public virtual UserMenuItem DetachEntity(UserMenuItem entity)
        {
            return base.DetachEntity(entity) as UserMenuItem;
        }
		
		/// <summary>
		/// Attaches the specified entity to the current entity collection.
		/// </summary>
		/// <param name="entity">Any instance of UserMenuItem or an esUserMenuItem.</param>
		/// <returns>The attached UserMenuItem entity.</returns>
		public virtual UserMenuItem AttachEntity(UserMenuItem entity)
		{
			return base.AttachEntity(entity) as UserMenuItem;
		}
		
		/// <summary>
		/// Combines this collection with the source collection, if not already in this collection based
        /// on the primary key.
		/// </summary>	
        /// <param name="collection">The source collection to combine.</param>
		public virtual void Combine(UserMenuItemCollection collection)
		{
			base.Combine(collection);
		}
		#endregion
		
		#region Properties
		
	    public UserMenuItem this[int index] 
	    {
			get 
			{ 
                return base[index] as UserMenuItem;
			}
		}
		
        /// <summary>Gets the type of the Entity Collection's Entity.</summary>
        /// <returns>The <see cref="System.Type"/> of the Entity Collection's Entity.</returns>
        public override Type GetEntityType()
        {
            return typeof(UserMenuItem);
        }		
		#endregion
	}
}
