/*
 * Holds a loadable set of ReportFilterApprovalProcessTimeframeMatch rows, like the one a timeframe
 * exposes for its matches. Rows are built through the two factory overrides, and loading goes
 * through one cached query. The typed wrappers and the generic enumerator cast base results with
 * as.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("ReportFilterApprovalProcessTimeframeMatchCollection")]
	public class ReportFilterApprovalProcessTimeframeMatchCollection : esReportFilterApprovalProcessTimeframeMatchCollection, IEnumerable<ReportFilterApprovalProcessTimeframeMatch>
	{
		public ReportFilterApprovalProcessTimeframeMatchCollection()
		{

		}

		/// <summary>
		/// Copies each member into a new List in enumeration order. The list is separate from the
		/// collection, and a null argument throws at the foreach.
		/// </summary>
		static public implicit operator List<ReportFilterApprovalProcessTimeframeMatch>(ReportFilterApprovalProcessTimeframeMatchCollection coll)
		{
			var list = new List<ReportFilterApprovalProcessTimeframeMatch>();
        
			foreach (ReportFilterApprovalProcessTimeframeMatch emp in coll)
				list.Add(emp);
        
			return list;
		}

		protected override IMetadata Meta
		{
			get { return ReportFilterApprovalProcessTimeframeMatchMetadata.Meta(); }
		}


		/// <returns>ReportFilterApprovalProcessTimeframeMatchQuery</returns>
		protected override esDynamicQuery GetDynamicQuery()
		{
			// GetDynamicQuery and Query create and initialize the same field, so both hand out one
			// query object.
			if(this.query == null)
			{
				this.query = new ReportFilterApprovalProcessTimeframeMatchQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		/// <summary>
		/// The row and blank factories make the base class build this concrete type.
		/// </summary>
		protected override EntitySpaces.Core.esEntity CreateEntityForCollection(System.Data.DataRow row)
		{
			return new ReportFilterApprovalProcessTimeframeMatch(row);
		}
	
		protected override EntitySpaces.Core.esEntity CreateEntity()
		{
			return new ReportFilterApprovalProcessTimeframeMatch();
		}


		[System.ComponentModel.Browsable(false)]
		public ReportFilterApprovalProcessTimeframeMatchQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ReportFilterApprovalProcessTimeframeMatchQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}


		public bool Load(ReportFilterApprovalProcessTimeframeMatchQuery query)
		{
			// Replaces the shared query with the caller's one, initializes it and loads through
			// it.
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}

		/// <returns>Returns a new ReportFilterApprovalProcessTimeframeMatch object.</returns>
		public new ReportFilterApprovalProcessTimeframeMatch AddNew()
		{
			// The as cast gives null rather than an exception if the base returns another type.
			ReportFilterApprovalProcessTimeframeMatch entity = base.AddNewEntity() as ReportFilterApprovalProcessTimeframeMatch;
			return entity;
		}


		public ReportFilterApprovalProcessTimeframeMatch FindByPrimaryKey(System.Guid id)
		{
			// Returns null when the base finds no match or returns another type.
			return base.FindByPrimaryKey(id) as ReportFilterApprovalProcessTimeframeMatch;
		}


		#region IEnumerable<ReportFilterApprovalProcessTimeframeMatch> Members

		IEnumerator<ReportFilterApprovalProcessTimeframeMatch> IEnumerable<ReportFilterApprovalProcessTimeframeMatch>.GetEnumerator()
		{
			// Yields lazily from the non-generic enumerator; items of another type come out as
			// null.
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();

			while(enumerator.MoveNext())
			    yield return enumerator.Current as ReportFilterApprovalProcessTimeframeMatch;

		}

		#endregion
		
		private ReportFilterApprovalProcessTimeframeMatchQuery query;
	}
}
