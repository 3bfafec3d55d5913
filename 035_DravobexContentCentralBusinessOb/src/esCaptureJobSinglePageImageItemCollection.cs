/*
===============================================================================
This is a strongly-typed collection of CaptureJobSinglePageImageItem entity.
===============================================================================
*/

using System;
using System.Data;
using DbEntity = EntitySpaces.Core.esDataProvider;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Abstract typed collection of CaptureJobSinglePageImageItem entities. It wraps base-class
    /// calls so callers get that entity type back instead of the general one. Queries passed to
    /// HookupQuery are wired so that their loaded table fills this collection, and the load reports
    /// true when at least one row came back.
    /// </summary>
    [Serializable]
	abstract public class esCaptureJobSinglePageImageItemCollection : esEntityCollection
    {
        public esCaptureJobSinglePageImageItemCollection()
        {
        }
	
		protected override string GetCollectionName()
		{
			return "CaptureJobSinglePageImageItemCollection";
		}

        #region Query Logic
        protected void InitQuery(esCaptureJobSinglePageImageItemQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;			
        }
		
		/// <summary>
		/// Fills the collection from the loaded table, then returns false for an empty result and
		/// true otherwise.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
 			this.PopulateCollection(table);
		    return this.RowCount >  0 ? true : false;
		}             

        protected override void HookupQuery(esDynamicQuery query)
        {
            // Expects an esCaptureJobSinglePageImageItemQuery, and InitQuery uses the result of
            // the cast directly.
            this.InitQuery(query as esCaptureJobSinglePageImageItemQuery);
        }
        #endregion

		#region Overrides

		public virtual CaptureJobSinglePageImageItem DetachEntity(CaptureJobSinglePageImageItem entity)
		{       
			// The as cast yields null if the base call returns an entity of any other type.
			return base.DetachEntity(entity) as CaptureJobSinglePageImageItem;
		}

		public virtual CaptureJobSinglePageImageItem AttachEntity(CaptureJobSinglePageImageItem entity)
		{
			return base.AttachEntity(entity) as CaptureJobSinglePageImageItem;
		}

		public virtual void Combine(CaptureJobSinglePageImageItemCollection collection)
		{
			base.Combine(collection);
		}

		/// <summary>
		/// This hides the base indexer rather than overriding it, so the typed result applies only
		/// when the collection is referenced through this type.
		/// </summary>
		new public CaptureJobSinglePageImageItem this[int index]
		{
			get
			{
				return base[index] as CaptureJobSinglePageImageItem;
			}
		} 
		
		/// <summary>
		/// Reports CaptureJobSinglePageImageItem as the element type of this collection.
		/// </summary>
		public override Type GetEntityType()
		{
			return typeof(CaptureJobSinglePageImageItem);
		}
	
		#endregion
    }
}
