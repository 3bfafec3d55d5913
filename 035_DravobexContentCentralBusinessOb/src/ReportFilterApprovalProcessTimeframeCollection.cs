/*
 * Holds a loadable set of ReportFilterApprovalProcessTimeframe rows. The base collection builds
 * each row through the two factory overrides, and all loading goes through one cached query. Typed
 * wrappers cast base results with as, and the explicit generic enumerator supports typed foreach
 * and LINQ.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("ReportFilterApprovalProcessTimeframeCollection")]
	public class ReportFilterApprovalProcessTimeframeCollection : esReportFilterApprovalProcessTimeframeCollection, IEnumerable<ReportFilterApprovalProcessTimeframe>
	{
		public ReportFilterApprovalProcessTimeframeCollection()
		{

		}

		/// <summary>
		/// Copies each member into a new List in enumeration order. Adding to or removing from the
		/// list leaves the collection unchanged, and a null argument throws at the foreach.
		/// </summary>
		static public implicit operator List<ReportFilterApprovalProcessTimeframe>(ReportFilterApprovalProcessTimeframeCollection coll)
		{
			var list = new List<ReportFilterApprovalProcessTimeframe>();
        
			foreach (ReportFilterApprovalProcessTimeframe emp in coll)
				list.Add(emp);
        
			return list;
		}

		protected override IMetadata Meta
		{
			get { return ReportFilterApprovalProcessTimeframeMetadata.Meta(); }
		}


		/// <returns>ReportFilterApprovalProcessTimeframeQuery</returns>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new ReportFilterApprovalProcessTimeframeQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		/// <summary>
		/// Filters on the shared query object used by Query and Load rather than a fresh one, then
		/// returns the result of Load. QueryReset gives a new query to start from.
		/// </summary>
		public bool LoadByReportTemplateId(System.Guid reportTemplateId)
		{
			this.Query.Where(this.Query.ReportTemplateId.Equal(reportTemplateId));
			
			return this.Query.Load();
		}

		/// <summary>
		/// The factories make the base class create this concrete type, both for loaded rows and
		/// for blank ones.
		/// </summary>
		protected override EntitySpaces.Core.esEntity CreateEntityForCollection(System.Data.DataRow row)
		{
			return new ReportFilterApprovalProcessTimeframe(row);
		}
	
		protected override EntitySpaces.Core.esEntity CreateEntity()
		{
			return new ReportFilterApprovalProcessTimeframe();
		}


		[System.ComponentModel.Browsable(false)]
		public ReportFilterApprovalProcessTimeframeQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ReportFilterApprovalProcessTimeframeQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}


		public bool Load(ReportFilterApprovalProcessTimeframeQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}

		/// <returns>Returns a new ReportFilterApprovalProcessTimeframe object.</returns>
		public new ReportFilterApprovalProcessTimeframe AddNew()
		{
			// Yields null instead of an exception if the base returns another type.
			ReportFilterApprovalProcessTimeframe entity = base.AddNewEntity() as ReportFilterApprovalProcessTimeframe;
			return entity;
		}


		public ReportFilterApprovalProcessTimeframe FindByPrimaryKey(System.Guid id)
		{
			// Returns null when the base finds no match or returns another type.
			return base.FindByPrimaryKey(id) as ReportFilterApprovalProcessTimeframe;
		}


		#region IEnumerable<ReportFilterApprovalProcessTimeframe> Members

		IEnumerator<ReportFilterApprovalProcessTimeframe> IEnumerable<ReportFilterApprovalProcessTimeframe>.GetEnumerator()
		{
			// Lazily yields each item of the non-generic enumerator, cast with as, so an item of
			// another type comes out as null.
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();

			while(enumerator.MoveNext())
			    yield return enumerator.Current as ReportFilterApprovalProcessTimeframe;

		}

		#endregion
		
		private ReportFilterApprovalProcessTimeframeQuery query;
	}
}
