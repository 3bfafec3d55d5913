using System;
using System.Data;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Typed collection of CatalogFolderToCatalog rows. The hiding members below only narrow base
	/// results to that type.
	/// </summary>
	[Serializable]
	abstract public class esCatalogFolderToCatalogCollection : esEntityCollection
	{
		public esCatalogFolderToCatalogCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "CatalogFolderToCatalogCollection";
		}

		#region Convenience Methods

		#region Query Logic
		/// <summary>
		/// Wires a query to this collection. Its results arrive through OnQueryLoaded, and it runs
		/// on the collection's own connection.
		/// </summary>
		protected void InitQuery(esCatalogFolderToCatalogQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		#endregion

		#region Fill Collection
		/// <summary>
		/// Returns false for an empty result set, so callers can treat an empty load as nothing
		/// found.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		#endregion

		#region esGenerated
		/// <summary>
		/// The query must be an esCatalogFolderToCatalogQuery. Any other type casts to null, which
		/// InitQuery then dereferences.
		/// </summary>
		protected override void HookupQuery(EntitySpaces.Interfaces.esDynamicQuery query)
		{
			this.InitQuery(query as esCatalogFolderToCatalogQuery);
		}
		#endregion

		#region DetachEntity / AttachEntity Overrides
		/// <summary>
		/// <para>Detaches the specified <see cref="CatalogFolderToCatalog"/> entity from the collection.</para>
		/// </summary>
		/// <param name="entity">The <see cref="CatalogFolderToCatalog"/> instance.</param>
		/// <returns><see cref="CatalogFolderToCatalog"/></returns>
		public virtual new CatalogFolderToCatalog DetachEntity(CatalogFolderToCatalog entity)
		{
			return base.DetachEntity(entity) as CatalogFolderToCatalog; 
		}
		/// <summary>
		/// <para>Attaches the specified <see cref="CatalogFolderToCatalog"/> entity to the collection.</para>
		/// </summary>
		/// <param name="entity">The <see cref="CatalogFolderToCatalog"/> instance.</param>
		/// <returns><see cref="CatalogFolderToCatalog"/></returns>
		public virtual new CatalogFolderToCatalog AttachEntity(CatalogFolderToCatalog entity)
		{
			return base.AttachEntity(entity) as CatalogFolderToCatalog;
		}
		/// <summary>
		/// Allows you to combine two collections.
		/// </summary>
		/// <param name="collection">The <see cref="CatalogFolderToCatalogCollection"/> collection to combine with.</param>
		public virtual new void Combine(CatalogFolderToCatalogCollection collection)
		{
			base.Combine(collection);
		}
		/// <summary>
		/// Gets the <see cref="CatalogFolderToCatalog"/> entity based on it's row index within the collection.
		/// </summary>
		public new CatalogFolderToCatalog this[int index]
		{
			get
			{
				// Yields null rather than throwing when the item at index is not a
				// CatalogFolderToCatalog.
				return base[index] as CatalogFolderToCatalog;
			}
		}
		#endregion

		/// <summary>
		/// Gets the associated <see cref="Type"/>
		/// </summary>
		/// <returns><see cref="CatalogFolderToCatalog"/></returns>
		public override Type GetEntityType()
		{
			return typeof(CatalogFolderToCatalog);
		}

		#endregion
	}
}
