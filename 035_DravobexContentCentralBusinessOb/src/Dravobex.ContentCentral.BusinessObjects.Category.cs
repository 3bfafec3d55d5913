/*
 * Declares the abstract EntitySpaces collection base for Category entities. It loads rows through
 * an esCategoryQuery and wraps the untyped base collection members in typed ones.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	#region Abstract Entity Collection
	[Serializable]
	abstract public class esCategoryCollection : esEntityCollection
	{
		public esCategoryCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "CategoryCollection";
		}

		#region Query Logic
		protected void InitQuery(esCategoryQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		/// <summary>
		/// Fills the collection from the loaded table and returns true only when it holds at least
		/// one row.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);

			bool val = this.RowCount > 0 ? true : false;

			return val;
		}
		
		/// <summary>
		/// The as cast gives null for any query that is not an esCategoryQuery, and InitQuery then
		/// dereferences it.
		/// </summary>
		protected override void HookupQuery(EntitySpaces.Interfaces.esDynamicQuery query)
		{
			this.InitQuery(query as esCategoryQuery);
		}
		#endregion				

		
		#region Strongly Typed Methods

		virtual public Category DetachEntity(Category entity)
		{
			return base.DetachEntity(entity) as Category;
		}
		
		virtual public Category AttachEntity(Category entity)
		{
			return base.AttachEntity(entity) as Category;
		}
		
		virtual public void Combine(CategoryCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer. An item that is not a Category reads as null.
		/// </summary>
		new public Category this[int index]
		{
			get
			{
				return base[index] as Category;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(Category);
		}

		#endregion
	}
	#endregion
}
