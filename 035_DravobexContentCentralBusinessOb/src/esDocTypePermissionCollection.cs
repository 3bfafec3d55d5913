/*
 * Provides an abstract collection of DocTypePermission entities on top of the EntitySpaces entity
 * collection. Queries are hooked up so that the DataTable they load fills this collection, using
 * the collection's own connection. The typed members wrap base methods and cast their results to
 * DocTypePermission.
 */
using System;
using System.Data;
using System.Data.Common;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypePermissionCollection : esEntityCollection
	{
		public esDocTypePermissionCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "DocTypePermissionCollection";
		}

		#region Query Logic
		/// <summary>
		/// Links the query to this collection so its loaded table flows into OnQueryLoaded, and
		/// reuses the collection's connection.
		/// </summary>
		protected void InitQuery(esDocTypePermissionQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True only when the load produced at least one row.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocTypePermissionQuery);
		}
		#endregion

		virtual public DocTypePermission DetachEntity(DocTypePermission entity)
		{
			return base.DetachEntity(entity) as DocTypePermission;
		}

		virtual public DocTypePermission AttachEntity(DocTypePermission entity)
		{
			return base.AttachEntity(entity) as DocTypePermission;
		}

		virtual public void Combine(DocTypePermissionCollection collection)
		{
			base.Combine(collection);
		}

		public DocTypePermission this[int index]
		{
			// The as-cast gives null rather than throwing if the stored element is not a
			// DocTypePermission.
			get { return base[index] as DocTypePermission; }
		}

		public override Type GetEntityType()
		{
			return typeof(DocTypePermission);
		}
	}
}
