/*
 * Typed base collection for ReportFilterPacketTemplate entities. It hands each query the
 * collection's connection and a load callback, fills itself from the returned DataTable, and wraps
 * untyped base members in versions that cast to ReportFilterPacketTemplate.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportFilterPacketTemplateCollection : esEntityCollection
	{
		public esReportFilterPacketTemplateCollection() {}
		
		protected override string GetCollectionName()
		{
			return "ReportFilterPacketTemplateCollection";
		}

		#region Query Logic
		protected void InitQuery(esReportFilterPacketTemplateQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Returns true only when the load produced at least one row; an empty result gives false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		/// <summary>
		/// The as cast yields null for any other query type, and InitQuery would then throw
		/// NullReferenceException when it sets OnLoadDelegate.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esReportFilterPacketTemplateQuery);
		}
		#endregion

		#region Casting Helpers
		public virtual ReportFilterPacketTemplate DetachEntity(ReportFilterPacketTemplate entity)
		{
			return base.DetachEntity(entity) as ReportFilterPacketTemplate;
		}

		public virtual ReportFilterPacketTemplate AttachEntity(ReportFilterPacketTemplate entity)
		{
			return base.AttachEntity(entity) as ReportFilterPacketTemplate;
		}
		#endregion

		#region Related Collection Object Helpers
		#endregion

		#region Misc Helpers

		public virtual void Combine(ReportFilterPacketTemplateCollection collection)
		{
			base.Combine(collection);
		}

		/// <summary>
		/// Hides the base indexer; as returns null if the element is not a
		/// ReportFilterPacketTemplate.
		/// </summary>
		public new ReportFilterPacketTemplate this[int index]
		{
			get { return base[index] as ReportFilterPacketTemplate; }
		}

		public override Type GetEntityType()
		{
			return typeof(ReportFilterPacketTemplate);
		}

		#endregion
	}
}
