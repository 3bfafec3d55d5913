/*
 * Typed EntitySpaces collection of ReportFilterWorkQueueArrivalMatch entities. Its Query property,
 * the GetDynamicQuery override and Load all use one lazily created
 * ReportFilterWorkQueueArrivalMatchQuery held in the query field. Conditions set through Query
 * therefore apply to the next load until QueryReset or Load replaces that query. The base
 * collection turns rows into entities via CreateEntityForCollection. The typed enumerator, the
 * List conversion, AddNew and FindByPrimaryKey cast the base's items back to
 * ReportFilterWorkQueueArrivalMatch.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("ReportFilterWorkQueueArrivalMatchCollection")]
	public class ReportFilterWorkQueueArrivalMatchCollection : esReportFilterWorkQueueArrivalMatchCollection, System.Collections.Generic.IEnumerable<ReportFilterWorkQueueArrivalMatch>
	{
		public ReportFilterWorkQueueArrivalMatchCollection()
		{
		}

		/// <summary>
		/// Builds a new List holding the same entity references in enumeration order. Passing null
		/// throws NullReferenceException.
		/// </summary>
		public static implicit operator System.Collections.Generic.List<ReportFilterWorkQueueArrivalMatch>(ReportFilterWorkQueueArrivalMatchCollection coll)
		{
			System.Collections.Generic.List<ReportFilterWorkQueueArrivalMatch> list = new System.Collections.Generic.List<ReportFilterWorkQueueArrivalMatch>();
			foreach (ReportFilterWorkQueueArrivalMatch entity in (System.Collections.Generic.IEnumerable<ReportFilterWorkQueueArrivalMatch>)coll)
			{
				list.Add(entity);
			}
			return list;
		}

		#region Query Logic
		protected override IMetadata Meta
		{
			get { return ReportFilterWorkQueueArrivalMatchMetadata.Meta(); }
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ReportFilterWorkQueueArrivalMatchQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new ReportFilterWorkQueueArrivalMatch(row);
		}

		protected override esEntity CreateEntity()
		{
			return new ReportFilterWorkQueueArrivalMatch();
		}

		#region Ad Hoc Query Source 
		[System.ComponentModel.Browsable(false)]
		public ReportFilterWorkQueueArrivalMatchQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ReportFilterWorkQueueArrivalMatchQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		/// <summary>
		/// Discards the cached query, so the next access to Query starts with no conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// The caller's query replaces the cached one and is bound to this collection by InitQuery
		/// before it runs.
		/// </summary>
		public bool Load(ReportFilterWorkQueueArrivalMatchQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion

		public ReportFilterWorkQueueArrivalMatch AddNew()
		{
			ReportFilterWorkQueueArrivalMatch entity = base.AddNewEntity() as ReportFilterWorkQueueArrivalMatch;
			return entity;
		}

		/// <summary>
		/// Returns null when no loaded entity has the key.
		/// </summary>
		public ReportFilterWorkQueueArrivalMatch FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as ReportFilterWorkQueueArrivalMatch;
		}

		#region IEnumerable<ReportFilterWorkQueueArrivalMatch> Members

		/// <summary>
		/// Items from the non-generic base enumerator that are not
		/// ReportFilterWorkQueueArrivalMatch are yielded as null.
		/// </summary>
		System.Collections.Generic.IEnumerator<ReportFilterWorkQueueArrivalMatch> System.Collections.Generic.IEnumerable<ReportFilterWorkQueueArrivalMatch>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator baseEnumerator = enumerable.GetEnumerator();
			while (baseEnumerator.MoveNext())
				yield return baseEnumerator.Current as ReportFilterWorkQueueArrivalMatch;
		}

		#endregion
		
		private ReportFilterWorkQueueArrivalMatchQuery query;
	}
}
