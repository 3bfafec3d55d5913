/*
 * Typed EntitySpaces collection base for DocTypePermissionS entities. InitQuery points a query's
 * load callback at the collection and shares the collection's connection, and the overrides cast
 * the untyped base results to DocTypePermissionS.
 */
using System;
using System.Data;
using System.Drawing.Imaging;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable()]
	abstract public class esDocTypePermissionSCollection : esEntityCollection
	{
		public esDocTypePermissionSCollection()
		{
		}

		override protected string GetCollectionName()
		{
			return "DocTypePermissionSCollection";
		}

		protected void InitQuery(esDocTypePermissionSQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}				
		
		/// <summary>
		/// Returns false when the query produced no rows, although the collection is still
		/// populated from the empty table.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return this.RowCount > 0;
		}

		/// <summary>
		/// A query of any other type becomes null through the as cast, and InitQuery then fails on
		/// it.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocTypePermissionSQuery);
		}		
		
		#region Overrides

		public virtual DocTypePermissionS DetachEntity(DocTypePermissionS entity)
		{
			return base.DetachEntity(entity) as DocTypePermissionS;
		}

		public virtual DocTypePermissionS AttachEntity(DocTypePermissionS entity)
		{
			return base.AttachEntity(entity) as DocTypePermissionS;
		}
		
		public virtual void Combine(DocTypePermissionSCollection collection)
		{
			base.Combine(collection);
		}

		/// <summary>
		/// Hides the base indexer; an element that is not a DocTypePermissionS comes back as null.
		/// </summary>
		public new DocTypePermissionS this[int index]
		{
			get
			{
				return base[index] as DocTypePermissionS;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocTypePermissionS);
		}
		#endregion
	}
}
