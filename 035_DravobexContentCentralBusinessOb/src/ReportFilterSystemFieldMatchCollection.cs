/*
 * Typed collection of ReportFilterSystemFieldMatch entities, also used as the lazily loaded child
 * collection of ReportFilterSystemField. One cached query field backs Query, GetDynamicQuery and
 * Load, and QueryReset clears it. The factory overrides build typed entities from a DataRow or
 * from nothing. AddNew and FindByPrimaryKey cast the base results. The generic enumerator and the
 * List conversion give typed access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	[Serializable]
	[XmlType("ReportFilterSystemFieldMatchCollection")]
	public class ReportFilterSystemFieldMatchCollection : esReportFilterSystemFieldMatchCollection, IEnumerable<ReportFilterSystemFieldMatch>
	{	
		public ReportFilterSystemFieldMatchCollection()
		{
		}

		/// <summary>
		/// Builds a new list that shares the entity objects; changing the list's membership leaves
		/// the collection as it is.
		/// </summary>
		public static implicit operator List<ReportFilterSystemFieldMatch>(ReportFilterSystemFieldMatchCollection coll)
		{
			var list = new List<ReportFilterSystemFieldMatch>();
			
			foreach (ReportFilterSystemFieldMatch emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		
		protected override IMetadata Meta => ReportFilterSystemFieldMatchMetadata.Meta();

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ReportFilterSystemFieldMatchQuery();
				this.InitQuery(query);
			}

			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{	
			return new ReportFilterSystemFieldMatch(row);
		}

		protected override esEntity CreateEntity()
		{	
			return new ReportFilterSystemFieldMatch();
		}	

		[Browsable(false)]
		public ReportFilterSystemFieldMatchQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ReportFilterSystemFieldMatchQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Stores and initializes the caller's query, then loads through Query, which returns that
		/// instance.
		/// </summary>
		public bool Load(ReportFilterSystemFieldMatchQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		public ReportFilterSystemFieldMatch AddNew()
		{
			ReportFilterSystemFieldMatch entity = base.AddNewEntity() as ReportFilterSystemFieldMatch;
			
			return entity;
		}		
		
		public ReportFilterSystemFieldMatch FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as ReportFilterSystemFieldMatch;
		}
		
		/// <summary>
		/// Items that are not ReportFilterSystemFieldMatch come out as null through the as cast
		/// rather than causing an exception.
		/// </summary>
		IEnumerator<ReportFilterSystemFieldMatch> IEnumerable<ReportFilterSystemFieldMatch>.GetEnumerator() {
		   IEnumerable enumerable = (IEnumerable)this;
		   foreach (object item in enumerable)
			   yield return item as ReportFilterSystemFieldMatch;
		}
		
		private ReportFilterSystemFieldMatchQuery query;
	}
}
