/*
===============================================================================
This is a strongly-typed collection of CaptureJobInputItemData entity.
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
    /// Abstract typed collection of CaptureJobInputItemData entities. It wraps base-class calls so
    /// callers get CaptureJobInputItemData back instead of the general entity type. Queries passed
    /// to HookupQuery are wired so that their loaded table fills this collection, and the load
    /// reports true when at least one row came back.
    /// </summary>
    [Serializable]
	abstract public class esCaptureJobInputItemDataCollection : esEntityCollection
    {
        public esCaptureJobInputItemDataCollection()
        {
        }
	
		protected override string GetCollectionName()
		{
			return "CaptureJobInputItemDataCollection";
		}

        #region Query Logic
        protected void InitQuery(esCaptureJobInputItemDataQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;			
        }
		
		protected bool OnQueryLoaded(DataTable table)
		{
 			this.PopulateCollection(table);
		    // An empty result returns false and a result with any rows returns true.
		    return this.RowCount >  0 ? true : false;
		}             

        protected override void HookupQuery(esDynamicQuery query)
        {
            // Expects an esCaptureJobInputItemDataQuery, and InitQuery uses the result of the cast
            // directly.
            this.InitQuery(query as esCaptureJobInputItemDataQuery);
        }
        #endregion

		#region Overrides

		public virtual CaptureJobInputItemData DetachEntity(CaptureJobInputItemData entity)
		{       
			// The as cast yields null if the base call returns an entity of any other type.
			return base.DetachEntity(entity) as CaptureJobInputItemData;
		}

		public virtual CaptureJobInputItemData AttachEntity(CaptureJobInputItemData entity)
		{
			return base.AttachEntity(entity) as CaptureJobInputItemData;
		}

		public virtual void Combine(CaptureJobInputItemDataCollection collection)
		{
			base.Combine(collection);
		}

		/// <summary>
		/// This hides the base indexer rather than overriding it, so the typed result applies only
		/// when the collection is referenced through this type.
		/// </summary>
		new public CaptureJobInputItemData this[int index]
		{
			get
			{
				return base[index] as CaptureJobInputItemData;
			}
		} 
		
		public override Type GetEntityType()
		{
			return typeof(CaptureJobInputItemData);
		}
	
		#endregion
    }
}
