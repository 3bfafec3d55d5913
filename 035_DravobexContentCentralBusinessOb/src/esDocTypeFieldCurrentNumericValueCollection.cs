/*
 * Abstract collection base for DocTypeFieldCurrentNumericValue entities. HookupQuery passes a
 * framework query to InitQuery, which sets OnQueryLoaded as its load callback and shares the
 * collection's connection, so loaded tables fill the collection. The typed indexer and the attach,
 * detach and combine members cast base results to DocTypeFieldCurrentNumericValue.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldCurrentNumericValueCollection : esEntityCollection
	{
		public esDocTypeFieldCurrentNumericValueCollection()
		{
		}
	
		protected override string GetCollectionName()
		{
			return "DocTypeFieldCurrentNumericValueCollection";
		}
	
		#region Query Logic
		protected void InitQuery(esDocTypeFieldCurrentNumericValueQuery query)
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
			// A query of another type becomes null through the as cast before InitQuery receives
			// it.
			this.InitQuery(query as esDocTypeFieldCurrentNumericValueQuery);
		}
		#endregion
		
		virtual public DocTypeFieldCurrentNumericValue DetachEntity(DocTypeFieldCurrentNumericValue entity)
		{
			return base.DetachEntity(entity) as DocTypeFieldCurrentNumericValue;
		}
		
		virtual public DocTypeFieldCurrentNumericValue AttachEntity(DocTypeFieldCurrentNumericValue entity)
		{
			return base.AttachEntity(entity) as DocTypeFieldCurrentNumericValue;
		}
		
		virtual public void Combine(DocTypeFieldCurrentNumericValueCollection collection)
		{
			base.Combine(collection);
		}
		
		new public DocTypeFieldCurrentNumericValue this[int index]
		{
			get
			{
				return base[index] as DocTypeFieldCurrentNumericValue;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocTypeFieldCurrentNumericValue);
		}
	}
}
