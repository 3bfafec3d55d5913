/*
 * Typed collection base for ReportFilterCatalog entities. Queries passed to HookupQuery are wired
 * to this collection's connection. Their results then flow back through OnQueryLoaded into
 * PopulateCollection.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportFilterCatalogCollection : esEntityCollection
	{
		public esReportFilterCatalogCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "ReportFilterCatalogCollection";
		}

		#region Query Logic
		protected void InitQuery(esReportFilterCatalogQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		/// <summary>
		/// Reports success when at least one row was loaded, so an empty result gives false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		/// <summary>
		/// The as cast gives null for a query of any other type, and InitQuery then throws
		/// NullReferenceException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esReportFilterCatalogQuery);
		}
		#endregion
			
		virtual public ReportFilterCatalog DetachEntity(ReportFilterCatalog entity)
		{
			return base.DetachEntity(entity) as ReportFilterCatalog;
		}
		
		virtual public ReportFilterCatalog AttachEntity(ReportFilterCatalog entity)
		{
			return base.AttachEntity(entity) as ReportFilterCatalog;
		}
		
		virtual public void Combine(ReportFilterCatalogCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Returns null when the base element is not a ReportFilterCatalog.
		/// </summary>
		new public ReportFilterCatalog this[int index]
		{
			get
			{
				return base[index] as ReportFilterCatalog;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(ReportFilterCatalog);
		}
	}
}
