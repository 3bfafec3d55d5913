/*
 * Abstract collection base for DocTypeDefaultAdminSearchField rows. HookupQuery passes each
 * dynamic query to InitQuery, which sets the collection's connection and routes the loaded table
 * to OnQueryLoaded. OnQueryLoaded fills the collection and reports whether any rows came back. The
 * other members narrow the base collection's attach, detach, combine and indexer results to
 * DocTypeDefaultAdminSearchField.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeDefaultAdminSearchFieldCollection : esEntityCollection
	{
		public esDocTypeDefaultAdminSearchFieldCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "DocTypeDefaultAdminSearchFieldCollection";
		}

        #region Query Logic
		protected void InitQuery(esDocTypeDefaultAdminSearchFieldQuery query)
		{
            query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// An empty result fills nothing and returns false; one or more rows return true.
			return (this.RowCount > 0) ? true : false;
		}
		
		/// <summary>
		/// The as cast yields null for a query of another type, and InitQuery then throws
		/// NullReferenceException on its first line.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocTypeDefaultAdminSearchFieldQuery);
		}
		#endregion
		
		virtual public DocTypeDefaultAdminSearchField DetachEntity(DocTypeDefaultAdminSearchField entity)
		{
			return base.DetachEntity(entity) as DocTypeDefaultAdminSearchField;
		}
		
		virtual public DocTypeDefaultAdminSearchField AttachEntity(DocTypeDefaultAdminSearchField entity)
		{
			return base.AttachEntity(entity) as DocTypeDefaultAdminSearchField;
		}
		
		virtual public void Combine(DocTypeDefaultAdminSearchFieldCollection collection)
		{
			base.Combine(collection);
		}
		
		new public DocTypeDefaultAdminSearchField this[int index]
		{
			get
			{
				// The as cast returns null for an element that is not a
				// DocTypeDefaultAdminSearchField.
				return base[index] as DocTypeDefaultAdminSearchField;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(DocTypeDefaultAdminSearchField);
		}
	}
}
