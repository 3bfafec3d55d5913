/*
 * Typed collection of UserDashboardItem entities built on the EntitySpaces base collection.
 * Queries hooked to it fill the collection through OnQueryLoaded, and the wrapper methods cast
 * base results to UserDashboardItem.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserDashboardItemCollection : esEntityCollection
	{
		public esUserDashboardItemCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "UserDashboardItemCollection";
		}

		#region Query Logic
		protected void InitQuery(esUserDashboardItemQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.Connection;
		}

		/// <summary>
		/// Fills the collection from the table and reports success only when at least one row was
		/// loaded.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return this.RowCount > 0;
		}

		/// <summary>
		/// Casts with as, so a query of any other type reaches InitQuery as null.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esUserDashboardItemQuery);
		}
		#endregion
		
		virtual public UserDashboardItem DetachEntity(UserDashboardItem entity)
		{
			return base.DetachEntity(entity) as UserDashboardItem;
		}
		
		virtual public UserDashboardItem AttachEntity(UserDashboardItem entity)
		{
			return base.AttachEntity(entity) as UserDashboardItem;
		}
		
		virtual public void Combine(UserDashboardItemCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer; an item that is not a UserDashboardItem comes back as null
		/// instead of throwing.
		/// </summary>
		new public UserDashboardItem this[int index]
		{
			get
			{
				return base[index] as UserDashboardItem;
			}
		}

		override public Type GetEntityType()
		{
			return typeof(UserDashboardItem);
		}


	}
}
