/*
 * Base collection of GridResultsField entities. A hooked-up query gets the collection's connection
 * plus a load callback that fills the collection from the returned DataTable.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esGridResultsFieldCollection : esEntityCollection
	{
		public esGridResultsFieldCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "GridResultsFieldCollection";
		}
			
		#region Query Logic
		protected void InitQuery(esGridResultsFieldQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{

			this.PopulateCollection(table);
            // Returns true only when the load added at least one row; an empty table gives false.
            return this.RowCount > 0;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esGridResultsFieldQuery);
		}
		#endregion
		
		virtual public GridResultsField DetachEntity(GridResultsField entity)
		{
			return base.DetachEntity(entity) as GridResultsField;
		}
		
		virtual public GridResultsField AttachEntity(GridResultsField entity)
		{
			return base.AttachEntity(entity) as GridResultsField;
		}
		
		virtual public void Combine(GridResultsFieldCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer to return a GridResultsField; the `as` cast yields null if the
		/// stored item is not one.
		/// </summary>
		new public GridResultsField this[int index]
		{
			get
			{
				return base[index] as GridResultsField;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(GridResultsField);
		}
	}
}
