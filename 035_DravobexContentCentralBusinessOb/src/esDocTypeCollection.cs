/*
 * Typed base collection of DocType entities, built on the same pattern as the DirectScan
 * collection. HookupQuery wires a DocType query so its loaded table fills this collection, and the
 * members cast base class results to DocType.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeCollection : esEntityCollection
	{		
			
		#region Protected Methods
	
		protected override string GetCollectionName()
		{
			return "DocTypeCollection";
		}	
		
		protected void InitQuery(esDocTypeQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Returns true only when the load produced at least one row.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocTypeQuery);
		}
		
		#endregion
		
		#region Core Collection Members
		
			
		public new virtual DocType DetachEntity(DocType entity)
		{
			return base.DetachEntity(entity) as DocType;
		}
		
		public new virtual DocType AttachEntity(DocType entity)
		{
			return base.AttachEntity(entity) as DocType;
		}
				
		public virtual void Combine(DocTypeCollection collection)
		{
			base.Combine(collection);
		}
		
        /// <summary>
        /// The as cast yields null for an element that is not a DocType, rather than throwing.
        /// </summary>
        public new DocType this[int index]
		{
			get
			{
				return base[index] as DocType;
			}
		}
		
		/// <summary>
		/// Reports DocType to the base class as this collection's entity type.
		/// </summary>
		public override Type GetEntityType()
		{
			return typeof(DocType);
		}

		#endregion

	}
}
