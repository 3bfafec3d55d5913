/*
 * Base collection of DocTypeFieldSpentNumericValue entities. HookupQuery wires a query so that its
 * load callback fills this collection over the collection's own connection, and the typed wrappers
 * cast base results to DocTypeFieldSpentNumericValue.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
  using System;
	using System.Data;
	using EntitySpaces.Core;
	using EntitySpaces.Interfaces;

	[Serializable]
	abstract public class esDocTypeFieldSpentNumericValueCollection : esEntityCollection
	{
		public esDocTypeFieldSpentNumericValueCollection()
		{
		}		

		protected override string GetCollectionName()
		{
			return "DocTypeFieldSpentNumericValueCollection";
		}

		protected void InitQuery(esDocTypeFieldSpentNumericValueQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		/// <summary>
		/// Returns true when at least one row was loaded; an empty result gives false, not an
		/// error.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast gives null for a query of any other type, and InitQuery then throws
			// NullReferenceException.
			this.InitQuery(query as esDocTypeFieldSpentNumericValueQuery);
		}

		#region IEnumerable<DocTypeFieldSpentNumericValue> Members

		public virtual DocTypeFieldSpentNumericValue DetachEntity(DocTypeFieldSpentNumericValue entity)
		{
			return base.DetachEntity(entity) as DocTypeFieldSpentNumericValue;
		}
		
		public virtual DocTypeFieldSpentNumericValue AttachEntity(DocTypeFieldSpentNumericValue entity)
		{
			return base.AttachEntity(entity) as DocTypeFieldSpentNumericValue;
		}
		
		public virtual void Combine(DocTypeFieldSpentNumericValueCollection collection)
		{
			base.Combine(collection);
		}

        new public DocTypeFieldSpentNumericValue this[int index]
		{
			get
			{
				// as returns null instead of throwing when the item is not a
				// DocTypeFieldSpentNumericValue.
				return base[index] as DocTypeFieldSpentNumericValue;
			}
		}

        public override Type GetEntityType()
		{
			return typeof(DocTypeFieldSpentNumericValue);
		}

		#endregion
	}
}
