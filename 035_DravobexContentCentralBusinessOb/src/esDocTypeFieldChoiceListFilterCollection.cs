/*
 * Abstract collection base for DocTypeFieldChoiceListFilter entities. When the framework hooks up
 * a dynamic query, InitQuery routes its loaded table into PopulateCollection and shares the
 * collection's connection. The typed members cast base results to DocTypeFieldChoiceListFilter.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldChoiceListFilterCollection : esEntityCollection
	{
		public esDocTypeFieldChoiceListFilterCollection()
		{
		}
	
		protected override string GetCollectionName()
		{
			return "DocTypeFieldChoiceListFilterCollection";
		}
	
		#region Query Logic
		protected void InitQuery(esDocTypeFieldChoiceListFilterQuery query)
		{
            query.OnLoadDelegate = OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// An empty result gives false; one or more loaded rows give true.
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast turns a query of any other type into null before InitQuery sees it.
			this.InitQuery(query as esDocTypeFieldChoiceListFilterQuery);
		}
		#endregion
		
		virtual public DocTypeFieldChoiceListFilter DetachEntity(DocTypeFieldChoiceListFilter entity)
		{
			return base.DetachEntity(entity) as DocTypeFieldChoiceListFilter;
		}
		
		virtual public DocTypeFieldChoiceListFilter AttachEntity(DocTypeFieldChoiceListFilter entity)
		{
			return base.AttachEntity(entity) as DocTypeFieldChoiceListFilter;
		}
		
		virtual public void Combine(DocTypeFieldChoiceListFilterCollection collection)
		{
			base.Combine(collection);
		}
		
		new public DocTypeFieldChoiceListFilter this[int index]
		{
			get
			{
				// as yields null, rather than throwing, when the stored item is not a
				// DocTypeFieldChoiceListFilter.
				return base[index] as DocTypeFieldChoiceListFilter;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocTypeFieldChoiceListFilter);
		}
	}
}
