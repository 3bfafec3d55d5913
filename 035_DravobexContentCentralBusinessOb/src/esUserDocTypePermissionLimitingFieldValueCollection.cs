/*
 * Typed collection base for UserDocTypePermissionLimitingFieldValue entities. It wires a query's
 * load callback and connection to this collection and exposes the base collection's attach,
 * detach, combine and index operations with that entity type.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserDocTypePermissionLimitingFieldValueCollection : esEntityCollection
	{
		public esUserDocTypePermissionLimitingFieldValueCollection() {}

		/// <summary>
		/// Returns a fixed name identifying this collection type to the base class.
		/// </summary>
		protected override string GetCollectionName()
		{
			return "UserDocTypePermissionLimitingFieldValueCollection";
		}

		#region Query Logic
		/// <summary>
		/// Routes query results into OnQueryLoaded and gives the query this collection's
		/// connection, so it has to run before the query loads.
		/// </summary>
		protected void InitQuery(esUserDocTypePermissionLimitingFieldValueQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Populates from whatever table the query returned, and the result is true only when that
		/// table holds at least one row.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		/// <summary>
		/// A query of the wrong type becomes null through the as-cast, and InitQuery then throws
		/// NullReferenceException, so hooked queries must be
		/// esUserDocTypePermissionLimitingFieldValueQuery.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esUserDocTypePermissionLimitingFieldValueQuery);
		}
		#endregion
				
		/// <summary>
		/// Each typed wrapper delegates to the base operation and casts back with as, which gives
		/// null rather than throwing when the base returns another type.
		/// </summary>
		virtual public UserDocTypePermissionLimitingFieldValue DetachEntity(UserDocTypePermissionLimitingFieldValue entity)
		{
			return base.DetachEntity(entity) as UserDocTypePermissionLimitingFieldValue;
		}
		
		virtual public UserDocTypePermissionLimitingFieldValue AttachEntity(UserDocTypePermissionLimitingFieldValue entity)
		{
			return base.AttachEntity(entity) as UserDocTypePermissionLimitingFieldValue;
		}
		
		virtual public void Combine(UserDocTypePermissionLimitingFieldValueCollection collection)
		{
			base.Combine(collection);
		}

		new public UserDocTypePermissionLimitingFieldValue this[int index]
		{
			get
			{
				return base[index] as UserDocTypePermissionLimitingFieldValue;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(UserDocTypePermissionLimitingFieldValue);
		}
	}
}
