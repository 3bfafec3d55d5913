/*
 * Typed entity collection for DocTypeShortLinkSharePermission. It wires its query so that loaded
 * rows fill the collection, and it casts base-class results to the entity type.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeShortLinkSharePermissionCollection : esEntityCollection
	{
		#region Constructors

		public esDocTypeShortLinkSharePermissionCollection()
		{

		}

		#endregion

		#region Query Logic
		protected override string GetCollectionName()
		{
			return "DocTypeShortLinkSharePermissionCollection";
		}
		
		/// <summary>
		/// Sends the query's loaded DataTable to OnQueryLoaded and makes the query use this
		/// collection's connection.
		/// </summary>
		protected void InitQuery(esDocTypeShortLinkSharePermissionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Fills the collection from the table and returns true if the collection then holds at
		/// least one row; an empty table gives false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return this.RowCount > 0;
		}
		
		/// <summary>
		/// Casts the general query to this collection's query type before wiring it up.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocTypeShortLinkSharePermissionQuery);
		}
		#endregion
				
		virtual public DocTypeShortLinkSharePermission DetachEntity(DocTypeShortLinkSharePermission entity)
		{
			return base.DetachEntity(entity) as DocTypeShortLinkSharePermission;
		}
		
		virtual public DocTypeShortLinkSharePermission AttachEntity(DocTypeShortLinkSharePermission entity)
		{
			return base.AttachEntity(entity) as DocTypeShortLinkSharePermission;
		}
		
		virtual public void Combine(DocTypeShortLinkSharePermissionCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer with one typed to the entity; the as cast gives null for an
		/// element of any other type.
		/// </summary>
		new public DocTypeShortLinkSharePermission this[int index]
		{
			get
			{
				return base[index] as DocTypeShortLinkSharePermission;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocTypeShortLinkSharePermission);
		}
	}
}
