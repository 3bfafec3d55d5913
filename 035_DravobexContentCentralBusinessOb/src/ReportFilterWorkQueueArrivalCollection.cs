/*
 * Holds a set of ReportFilterWorkQueueArrival entities loaded through EntitySpaces and exposes
 * them as a typed list. The Query property, the GetDynamicQuery override and both load methods
 * share one lazily built ReportFilterWorkQueueArrivalQuery kept in the query field, so conditions
 * added through Query are the ones the next load runs. The base collection turns rows into
 * entities through CreateEntityForCollection. The typed enumerator, the List conversion, AddNew
 * and FindByPrimaryKey cast the base's items back to ReportFilterWorkQueueArrival.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("ReportFilterWorkQueueArrivalCollection")]
	public class ReportFilterWorkQueueArrivalCollection : esReportFilterWorkQueueArrivalCollection, System.Collections.Generic.IEnumerable<ReportFilterWorkQueueArrival>
	{
		#region LoadByReportTemplateId

		/// <summary>
		/// Adds an equality condition on ReportTemplateId to the cached query, runs it and returns
		/// Load's result. The condition goes onto the shared query, so call QueryReset before
		/// reusing this collection for another template, or the earlier condition stays in place
		/// alongside the new one.
		/// </summary>
		public bool LoadByReportTemplateId(System.Guid reportTemplateId)
		{
			this.Query.Where(Query.ReportTemplateId.Equal(reportTemplateId));	
			return this.Query.Load();
		}
		#endregion

		public ReportFilterWorkQueueArrivalCollection()
		{
		}

		/// <summary>
		/// Copies the current entity references into a new List in enumeration order. A null
		/// collection throws NullReferenceException in the foreach.
		/// </summary>
		public static implicit operator System.Collections.Generic.List<ReportFilterWorkQueueArrival>(ReportFilterWorkQueueArrivalCollection coll)
		{
			System.Collections.Generic.List<ReportFilterWorkQueueArrival> list = new System.Collections.Generic.List<ReportFilterWorkQueueArrival>();
			foreach (ReportFilterWorkQueueArrival entity in (System.Collections.Generic.IEnumerable<ReportFilterWorkQueueArrival>)coll)
			{
				list.Add(entity);
			}
			return list;
		}

		#region Query Logic
		protected override IMetadata Meta
		{
			get { return ReportFilterWorkQueueArrivalMetadata.Meta(); }
		}

		/// <summary>
		/// Uses the same lazy creation and the same field as Query, so the base class and callers
		/// work on one query object.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ReportFilterWorkQueueArrivalQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new ReportFilterWorkQueueArrival(row);
		}

		protected override esEntity CreateEntity()
		{
			return new ReportFilterWorkQueueArrival();
		}

		#region Ad Hoc Query Source 
		[System.ComponentModel.Browsable(false)]
		public ReportFilterWorkQueueArrivalQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ReportFilterWorkQueueArrivalQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the cached query with the caller's and binds it to this collection through
		/// InitQuery before loading. Any conditions built earlier through Query are dropped.
		/// </summary>
		public bool Load(ReportFilterWorkQueueArrivalQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion

		public ReportFilterWorkQueueArrival AddNew()
		{
			ReportFilterWorkQueueArrival entity = base.AddNewEntity() as ReportFilterWorkQueueArrival;
			return entity;
		}

		public ReportFilterWorkQueueArrival FindByPrimaryKey(System.Guid id)
		{
			// Returns null when no loaded entity has this key, because the as cast passes the
			// base's null result through.
			return base.FindByPrimaryKey(id) as ReportFilterWorkQueueArrival;
		}

		#region IEnumerable<ReportFilterWorkQueueArrival> Members

		/// <summary>
		/// Wraps the non-generic base enumerator. An item that is not a
		/// ReportFilterWorkQueueArrival comes out as null rather than throwing.
		/// </summary>
		System.Collections.Generic.IEnumerator<ReportFilterWorkQueueArrival> System.Collections.Generic.IEnumerable<ReportFilterWorkQueueArrival>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator baseEnumerator = enumerable.GetEnumerator();
			while (baseEnumerator.MoveNext())
				yield return baseEnumerator.Current as ReportFilterWorkQueueArrival;
		}

		#endregion
		
		private ReportFilterWorkQueueArrivalQuery query;
	}
}
