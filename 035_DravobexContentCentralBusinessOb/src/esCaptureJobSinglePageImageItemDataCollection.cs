using System;
using System.Data;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Typed collection of CaptureJobSinglePageImageItemData rows. The hiding members below only
	/// narrow base results to that type.
	/// </summary>
	[Serializable]
	abstract public class esCaptureJobSinglePageImageItemDataCollection : esEntityCollection
	{
		public esCaptureJobSinglePageImageItemDataCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "CaptureJobSinglePageImageItemDataCollection";
		}

		#region Convenience Methods

		#region Query Logic
		/// <summary>
		/// Wires a query to this collection. Its results arrive through OnQueryLoaded, and it runs
		/// on the collection's own connection.
		/// </summary>
		protected void InitQuery(esCaptureJobSinglePageImageItemDataQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		#endregion

		#region Fill Collection
		/// <summary>
		/// Fills the collection from the loaded table. Returns false for an empty result set, so an
		/// empty load reads as nothing found.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		#endregion

		#region esGenerated
		/// <summary>
		/// The query must be an esCaptureJobSinglePageImageItemDataQuery. Any other type casts to
		/// null, and InitQuery then dereferences it.
		/// </summary>
		protected override void HookupQuery(EntitySpaces.Interfaces.esDynamicQuery query)
		{
			this.InitQuery(query as esCaptureJobSinglePageImageItemDataQuery);
		}
		#endregion

		#region DetachEntity / AttachEntity Overrides
		/// <summary>
		/// <para>Detaches the specified <see cref="CaptureJobSinglePageImageItemData"/> entity from the collection.</para>
		/// </summary>
		/// <param name="entity">The <see cref="CaptureJobSinglePageImageItemData"/> instance.</param>
		/// <returns><see cref="CaptureJobSinglePageImageItemData"/></returns>
		public virtual new CaptureJobSinglePageImageItemData DetachEntity(CaptureJobSinglePageImageItemData entity)
		{
			return base.DetachEntity(entity) as CaptureJobSinglePageImageItemData; 
		}
		/// <summary>
		/// <para>Attaches the specified <see cref="CaptureJobSinglePageImageItemData"/> entity to the collection.</para>
		/// </summary>
		/// <param name="entity">The <see cref="CaptureJobSinglePageImageItemData"/> instance.</param>
		/// <returns><see cref="CaptureJobSinglePageImageItemData"/></returns>
		public virtual new CaptureJobSinglePageImageItemData AttachEntity(CaptureJobSinglePageImageItemData entity)
		{
			return base.AttachEntity(entity) as CaptureJobSinglePageImageItemData;
		}
		/// <summary>
		/// Allows you to combine two collections.
		/// </summary>
		/// <param name="collection">The <see cref="CaptureJobSinglePageImageItemDataCollection"/> collection to combine with.</param>
		public virtual new void Combine(CaptureJobSinglePageImageItemDataCollection collection)
		{
			base.Combine(collection);
		}
		/// <summary>
		/// Gets the <see cref="CaptureJobSinglePageImageItemData"/> entity based on it's row index within the collection.
		/// </summary>
		public new CaptureJobSinglePageImageItemData this[int index]
		{
			get
			{
				// Yields null rather than throwing when the item at index is not a
				// CaptureJobSinglePageImageItemData.
				return base[index] as CaptureJobSinglePageImageItemData;
			}
		}
		#endregion

		/// <summary>
		/// Gets the associated <see cref="Type"/>
		/// </summary>
		/// <returns><see cref="CaptureJobSinglePageImageItemData"/></returns>
		public override Type GetEntityType()
		{
			return typeof(CaptureJobSinglePageImageItemData);
		}

		#endregion
	}
}
