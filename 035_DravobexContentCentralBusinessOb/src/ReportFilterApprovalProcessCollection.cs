/*
 * Holds a loadable set of ReportFilterApprovalProcess rows, which the base collection builds
 * through the two factory overrides and filters through one cached query. Typed helpers cast base
 * results to ReportFilterApprovalProcess, and the generic enumerator lets callers use typed
 * foreach and LINQ.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("ReportFilterApprovalProcessCollection")]
	public class ReportFilterApprovalProcessCollection : esReportFilterApprovalProcessCollection, IEnumerable<ReportFilterApprovalProcess>
	{
		public ReportFilterApprovalProcessCollection()
		{

		}

		/// <summary>
		/// Copies the members into a new List in enumeration order. Adding to or removing from the
		/// list leaves the collection unchanged, and a null argument throws at the foreach.
		/// </summary>
		static public implicit operator List<ReportFilterApprovalProcess>(ReportFilterApprovalProcessCollection coll)
		{
			var list = new List<ReportFilterApprovalProcess>();
        
			foreach (ReportFilterApprovalProcess emp in coll)
				list.Add(emp);
        
			return list;
		}

		protected override IMetadata Meta
		{
			get { return ReportFilterApprovalProcessMetadata.Meta(); }
		}


		/// <returns>ReportFilterApprovalProcessQuery</returns>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new ReportFilterApprovalProcessQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		public bool LoadByReportTemplateId(System.Guid reportTemplateId)
		{
			// Adds the condition to the same shared query that Query, Load and GetDynamicQuery
			// use, not to a fresh one, then returns the result of Load.
			this.Query.Where(this.Query.ReportTemplateId.Equal(reportTemplateId));
			
			return this.Query.Load();
		}

		/// <summary>
		/// The row and blank factories make the base class build this concrete type.
		/// </summary>
		protected override EntitySpaces.Core.esEntity CreateEntityForCollection(System.Data.DataRow row)
		{
			return new ReportFilterApprovalProcess(row);
		}
	
		protected override EntitySpaces.Core.esEntity CreateEntity()
		{
			return new ReportFilterApprovalProcess();
		}


		[System.ComponentModel.Browsable(false)]
		public ReportFilterApprovalProcessQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ReportFilterApprovalProcessQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}


		public bool Load(ReportFilterApprovalProcessQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}

		/// <returns>Returns a new ReportFilterApprovalProcess object.</returns>
		public new ReportFilterApprovalProcess AddNew()
		{
			// The as cast yields null rather than throwing if the base hands back another type.
			ReportFilterApprovalProcess entity = base.AddNewEntity() as ReportFilterApprovalProcess;
			return entity;
		}


		public ReportFilterApprovalProcess FindByPrimaryKey(System.Guid id)
		{
			// Returns null when the base finds nothing or returns another type.
			return base.FindByPrimaryKey(id) as ReportFilterApprovalProcess;
		}


		#region IEnumerable<ReportFilterApprovalProcess> Members

		IEnumerator<ReportFilterApprovalProcess> IEnumerable<ReportFilterApprovalProcess>.GetEnumerator()
		{
			// Walks the non-generic enumerator lazily through yield; any item that is not a
			// ReportFilterApprovalProcess comes out as null rather than throwing.
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();

			while(enumerator.MoveNext())
			    yield return enumerator.Current as ReportFilterApprovalProcess;

		}

		#endregion
		
		private ReportFilterApprovalProcessQuery query;
	}
}
