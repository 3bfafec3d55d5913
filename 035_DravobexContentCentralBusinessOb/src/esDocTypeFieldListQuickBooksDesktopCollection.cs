/*
 * Abstract collection for rows of the same table: HookupQuery passes a dynamic query to InitQuery
 * so its results fill this collection, and the typed members narrow base collection results to
 * DocTypeFieldListQuickBooksDesktop.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldListQuickBooksDesktopCollection : esEntityCollection
	{
		public esDocTypeFieldListQuickBooksDesktopCollection()
		{

		}

		#region Query Logic
		protected override string GetCollectionName()
		{
            return "DocTypeFieldListQuickBooksDesktopCollection";
		}
		
		protected void InitQuery(esDocTypeFieldListQuickBooksDesktopQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		/// <summary>
		/// Unlike the single entity, any number of rows is accepted; the result is true when at
		/// least one row was loaded.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
            return (this.RowCount > 0);
		}

		/// <summary>
		/// The as cast yields null for any other query type, and InitQuery then dereferences it, so
		/// only this entity's query class should be passed.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocTypeFieldListQuickBooksDesktopQuery);
		}
		#endregion
				
		virtual public DocTypeFieldListQuickBooksDesktop DetachEntity(DocTypeFieldListQuickBooksDesktop entity)
		{
			return base.DetachEntity(entity) as DocTypeFieldListQuickBooksDesktop;
		}
		
		virtual public DocTypeFieldListQuickBooksDesktop AttachEntity(DocTypeFieldListQuickBooksDesktop entity)
		{
			return base.AttachEntity(entity) as DocTypeFieldListQuickBooksDesktop;
		}
		
		virtual public void Combine(DocTypeFieldListQuickBooksDesktopCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Narrows the base indexer's item with as, which gives null if that item is not a
		/// DocTypeFieldListQuickBooksDesktop.
		/// </summary>
		new public DocTypeFieldListQuickBooksDesktop this[int index]
		{
			get
			{
				return base[index] as DocTypeFieldListQuickBooksDesktop;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocTypeFieldListQuickBooksDesktop);
		}
	}
}
