/*
 * Base collection of doc-type external lookup entities, built on the base entity collection with
 * typed members. HookupQuery hands each query to InitQuery, which gives the query the collection's
 * connection and routes loaded tables into OnQueryLoaded. OnQueryLoaded fills the collection and
 * reports whether any row came back.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldExternalLookupCollection : esEntityCollection
	{
		public esDocTypeFieldExternalLookupCollection() {}
	
		protected override System.String GetCollectionName()
		{
			return "DocTypeFieldExternalLookupCollection";
		}
	
	
		#region Query Logic
		protected void InitQuery(esDocTypeFieldExternalLookupQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
	    }
	
		/// <summary>
		/// Returns true for one or more rows and false for an empty result.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
	
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocTypeFieldExternalLookupQuery);
		}
		#endregion
				
		virtual public DocTypeFieldExternalLookup DetachEntity(DocTypeFieldExternalLookup entity)
		{
			return base.DetachEntity(entity) as DocTypeFieldExternalLookup;
		}
		
		virtual public DocTypeFieldExternalLookup AttachEntity(DocTypeFieldExternalLookup entity)
		{
			return base.AttachEntity(entity) as DocTypeFieldExternalLookup;
		}
		
		virtual public void Combine(DocTypeFieldExternalLookupCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer. The as cast yields null instead of throwing for an item of
		/// another type.
		/// </summary>
		new public DocTypeFieldExternalLookup this[int index]
		{
			get
			{
				return base[index] as DocTypeFieldExternalLookup;
			}
		}
		
		override public System.Type GetEntityType()
		{
			return typeof(DocTypeFieldExternalLookup);
		}
	}
}
