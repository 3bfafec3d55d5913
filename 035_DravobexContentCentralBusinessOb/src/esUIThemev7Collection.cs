/*
 * Base collection of UIThemev7 entities. HookupQuery passes a query to InitQuery, which links the
 * query's load callback to OnQueryLoaded and shares the collection's connection. OnQueryLoaded
 * fills the collection from the result table. The typed members cast the base collection's
 * entities back to UIThemev7.
 */
namespace Dravobex.ContentCentral.BusinessObjects {
	using System;
	using EntitySpaces.Core;
	using EntitySpaces.Interfaces;
	
    [Serializable]
	abstract public class esUIThemev7Collection : esEntityCollection {
		#region Convenience Methods

		protected override string GetCollectionName() {
			return "UIThemev7Collection";
		} 

		protected void InitQuery(esUIThemev7Query query) {
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(this.OnQueryLoaded);
			query.es.Connection = this.Connection;
		}

		protected bool OnQueryLoaded(System.Data.DataTable table) {
			this.PopulateCollection(table);

			// True when the load produced at least one row, false for an empty result.
			return (this.RowCount > 0) ? true : false;
		}
		#endregion

		protected override void HookupQuery(EntitySpaces.Interfaces.esDynamicQuery query) {
			// The cast uses as, so a query of another type reaches InitQuery as null.
			this.InitQuery(query as esUIThemev7Query); 
		}

		#region IEnumerable<UIThemev7> Members

		public virtual UIThemev7 DetachEntity(UIThemev7 entity)
		{
			return base.DetachEntity(entity) as UIThemev7;
		}

		public virtual UIThemev7 AttachEntity(UIThemev7 entity)
		{
			return base.AttachEntity(entity) as UIThemev7;
		}

		public virtual void Combine(UIThemev7Collection collection)
		{
			base.Combine(collection);
		}
		
		new public UIThemev7 this[int index]
		{
			get
			{
				// Returns null when the stored entity is not a UIThemev7.
				return base[index] as UIThemev7;
			}
		}
		#endregion

		public override Type GetEntityType()
		{
			return typeof(UIThemev7);
		}
	}
}
