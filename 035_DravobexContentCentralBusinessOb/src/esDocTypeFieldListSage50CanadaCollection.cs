/*
 * Typed collection of DocTypeFieldListSage50Canada entities. Queries hooked up by the base class
 * are pointed at this collection's connection, and their loaded tables fill the collection through
 * OnQueryLoaded. The indexer and the attach, detach and combine members cast base results to the
 * concrete entity type.
 */
#region Using directives

using System;
using System.Data;
using System.Data.SqlTypes;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldListSage50CanadaCollection : esEntityCollection
	{
		public esDocTypeFieldListSage50CanadaCollection()
		{

		}
		
		#region Protected Methods
		
		protected override string GetCollectionName()
		{
			return "DocTypeFieldListSage50CanadaCollection";
		}
		
		#region QueryString
		protected void InitQuery(esDocTypeFieldListSage50CanadaQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;	
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		/// <summary>
		/// Returns true when at least one row was loaded and false for an empty result.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
	
			return (this.RowCount > 0) ? true : false;
		}	
		
		/// <summary>
		/// Cast with as; a query of another type reaches InitQuery as null.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocTypeFieldListSage50CanadaQuery);
		}		
		
		#endregion
			

				
		#endregion
		
		public virtual DocTypeFieldListSage50Canada DetachEntity(DocTypeFieldListSage50Canada entity)
		{
			return base.DetachEntity(entity) as DocTypeFieldListSage50Canada;
		}
		
		public virtual DocTypeFieldListSage50Canada AttachEntity(DocTypeFieldListSage50Canada entity)
		{
			return base.AttachEntity(entity) as DocTypeFieldListSage50Canada;
		}
		
		public virtual void Combine(DocTypeFieldListSage50CanadaCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer; an element that is not a DocTypeFieldListSage50Canada comes back
		/// as null.
		/// </summary>
		new public DocTypeFieldListSage50Canada this[int index]
		{
			get
			{
				return base[index] as DocTypeFieldListSage50Canada;
			}
		}
		
		/// <summary>
		/// Reports the concrete type of this collection's elements.
		/// </summary>
		public override Type GetEntityType()
		{
			return typeof(DocTypeFieldListSage50Canada);
		}			
	}
}
