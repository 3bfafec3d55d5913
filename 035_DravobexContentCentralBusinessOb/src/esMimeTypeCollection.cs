using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Collection of MimeType entities filled by an esMimeTypeQuery.
	/// </summary>
	[Serializable]
	abstract public class esMimeTypeCollection : esEntityCollection
	{
		public esMimeTypeCollection()
		{
		}

        protected override string GetCollectionName()
        {
            return "MimeTypeCollection";
        } 
		
        #region esDynamicQuery
        protected void InitQuery(esMimeTypeQuery query)
        {
            // Loaded rows go into this collection, and the query uses the collection's connection.
            query.OnLoadDelegate = OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
        }
        #endregion 

        #region esDynamicQuery
		
        protected bool OnQueryLoaded(DataTable table)
        {
            this.PopulateCollection(table);
            
            // True when the load returned at least one row; an empty result gives false.
            return (this.RowCount > 0) ? true : false;
        }
        #endregion

		#region Fill
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as-cast yields null for any query that is not an esMimeTypeQuery.
			this.InitQuery(query as esMimeTypeQuery);
		}
		#endregion
		
		#region AttachEntity
		/// <summary>
		/// Warning: THIS DOES NOT SAVE THE ENTITY INTO THE DATABASE.
		/// </summary>
		/// <param name="entity">The entity object to detach</param>
		public virtual MimeType DetachEntity(MimeType entity)
		{
			return base.DetachEntity(entity) as MimeType;
		}
       

		/// <summary>
		/// Warning: THIS DOES NOT SAVE THE ENTITY INTO THE DATABASE.
		/// </summary>
		/// <param name="entity">The entity object to attach</param>
		public virtual MimeType AttachEntity(MimeType entity)
		{
			return base.AttachEntity(entity) as MimeType;
		}

		/// <summary>
		/// Warning: THIS DOES NOT SAVE THE ENTITY INTO THE DATABASE.
		/// </summary>
		/// <param name="collection">The collection object to join</param>
		public virtual void Combine(MimeTypeCollection collection)
		{
			base.Combine(collection);
		}
		#endregion
	
        public MimeType this[int index]
        {
            get
            {
                // Returns null if the element at this index is not a MimeType.
                return base[index] as MimeType;
            }
        }
	
		public override Type GetEntityType()
		{
			return typeof(MimeType);
		}
		
	}
}
