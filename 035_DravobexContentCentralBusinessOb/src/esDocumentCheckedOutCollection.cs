/*
 * Typed base for a collection of DocumentCheckedOut entities. It names the collection, wires each
 * dynamic query to fill the collection on the collection's own connection, and narrows the base
 * attach, detach, combine and indexer members to DocumentCheckedOut.
 */
using System;
using System.Data;
using EntitySpaces;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	
	public abstract class esDocumentCheckedOutCollection : esEntityCollection
	{
		public esDocumentCheckedOutCollection()
		{
			
		}

		protected override string GetCollectionName()
		{
			return "DocumentCheckedOutCollection";
		}
	
		#region Query Logic
		protected void InitQuery(esDocumentCheckedOutQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;			

			query.es.Connection = ((IEntityCollection)this).Connection;
		}	

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true when the query produced at least one row; an empty result returns
			// false.
			return (this.RowCount > 0) ? true : false;
		}		
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocumentCheckedOutQuery);
		}
		#endregion
				
		virtual public DocumentCheckedOut DetachEntity(DocumentCheckedOut entity)
		{
			return base.DetachEntity(entity) as DocumentCheckedOut;
		}
		
		virtual public DocumentCheckedOut AttachEntity(DocumentCheckedOut entity)
		{
			return base.AttachEntity(entity) as DocumentCheckedOut;
		}
		
		virtual public void Combine(DocumentCheckedOutCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Casts with as, so an item that is not a DocumentCheckedOut comes back as null instead of
		/// throwing.
		/// </summary>
		new public DocumentCheckedOut this[int index]
		{
			get
			{
				return base[index] as DocumentCheckedOut;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocumentCheckedOut);
		}		
	}
}
