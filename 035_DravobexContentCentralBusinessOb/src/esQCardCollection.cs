using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Collection of QCard entities filled by an esQCardQuery. Attach, detach and combine change
	/// only the in-memory set.
	/// </summary>
	[Serializable]
	abstract public class esQCardCollection : esEntityCollection
	{
		public esQCardCollection()
		{
		}

        protected override string GetCollectionName()
        {
            return "QCardCollection";
        } 
		
        #region esDynamicQuery
        protected void InitQuery(esQCardQuery query)
        {
            query.OnLoadDelegate = OnQueryLoaded;
            // Loaded rows go into this collection, and the query uses the collection's connection.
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
			// The as-cast yields null for any query that is not an esQCardQuery.
			this.InitQuery(query as esQCardQuery);
		}
		#endregion
		
		#region AttachEntity
		/// <summary>
		/// Warning: THIS DOES NOT SAVE THE ENTITY INTO THE DATABASE.
		/// </summary>
		/// <param name="entity">The entity object to detach</param>
		public virtual QCard DetachEntity(QCard entity)
		{
			return base.DetachEntity(entity) as QCard;
		}
       

		/// <summary>
		/// Warning: THIS DOES NOT SAVE THE ENTITY INTO THE DATABASE.
		/// </summary>
		/// <param name="entity">The entity object to attach</param>
		public virtual QCard AttachEntity(QCard entity)
		{
			return base.AttachEntity(entity) as QCard;
		}

		/// <summary>
		/// Warning: THIS DOES NOT SAVE THE ENTITY INTO THE DATABASE.
		/// </summary>
		/// <param name="collection">The collection object to join</param>
		public virtual void Combine(QCardCollection collection)
		{
			base.Combine(collection);
		}
		#endregion
	
        public QCard this[int index]
        {
            get
            {
                // Returns null if the element at this index is not a QCard.
                return base[index] as QCard;
            }
        }
	
		public override Type GetEntityType()
		{
			return typeof(QCard);
		}
		
	}
}
