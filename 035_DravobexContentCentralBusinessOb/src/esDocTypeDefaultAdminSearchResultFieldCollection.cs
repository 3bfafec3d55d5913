/*
 * Abstract collection base for DocTypeDefaultAdminSearchResultField rows. A dynamic query reaches
 * InitQuery through HookupQuery, which gives it the collection's connection and sets OnQueryLoaded
 * as its load callback. OnQueryLoaded fills the collection from the returned table. The typed
 * attach, detach, combine and indexer members return base results cast to
 * DocTypeDefaultAdminSearchResultField, and GetEntityType names that type for the base collection.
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
	abstract public class esDocTypeDefaultAdminSearchResultFieldCollection : esEntityCollection
	{
		public esDocTypeDefaultAdminSearchResultFieldCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "DocTypeDefaultAdminSearchResultFieldCollection";
		}

        #region Query Logic
		protected void InitQuery(esDocTypeDefaultAdminSearchResultFieldQuery query)
		{
            query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Fills the collection and returns false for an empty table or true when one or more rows
		/// arrived.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		/// <summary>
		/// Casting with as passes null to InitQuery for a query of another type, which then throws
		/// NullReferenceException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocTypeDefaultAdminSearchResultFieldQuery);
		}
		#endregion
		
		virtual public DocTypeDefaultAdminSearchResultField DetachEntity(DocTypeDefaultAdminSearchResultField entity)
		{
			return base.DetachEntity(entity) as DocTypeDefaultAdminSearchResultField;
		}
		
		virtual public DocTypeDefaultAdminSearchResultField AttachEntity(DocTypeDefaultAdminSearchResultField entity)
		{
			return base.AttachEntity(entity) as DocTypeDefaultAdminSearchResultField;
		}
		
		virtual public void Combine(DocTypeDefaultAdminSearchResultFieldCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Elements that are not a DocTypeDefaultAdminSearchResultField come back as null because
		/// of the as cast.
		/// </summary>
		new public DocTypeDefaultAdminSearchResultField this[int index]
		{
			get
			{
				return base[index] as DocTypeDefaultAdminSearchResultField;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(DocTypeDefaultAdminSearchResultField);
		}
	}
}
