/*
 * Typed collection of ReportFilterDocTypeFieldMatch entities, built on the EntitySpaces base
 * collection. Query, GetDynamicQuery and Load all use one lazily created
 * ReportFilterDocTypeFieldMatchQuery, so conditions set through Query are the ones a later load
 * runs. QueryReset drops that query, and the next access builds a new one. The base class turns
 * rows into entities through the two factory overrides. The generic enumerator gives callers typed
 * items for foreach or LINQ.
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
	[XmlType("ReportFilterDocTypeFieldMatchCollection")]
	public class ReportFilterDocTypeFieldMatchCollection : esReportFilterDocTypeFieldMatchCollection, IEnumerable<ReportFilterDocTypeFieldMatch>
	{	
		public ReportFilterDocTypeFieldMatchCollection()
		{
		}

		/// <summary>
		/// Copies each entity into a new List that shares the same entity objects. Adding or
		/// removing items on the list leaves the collection unchanged. A null collection throws in
		/// the foreach.
		/// </summary>
		public static implicit operator List<ReportFilterDocTypeFieldMatch>(ReportFilterDocTypeFieldMatchCollection coll)
		{
			var list = new List<ReportFilterDocTypeFieldMatch>();
			
			foreach (ReportFilterDocTypeFieldMatch emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		
		protected override IMetadata Meta => ReportFilterDocTypeFieldMatchMetadata.Meta();

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ReportFilterDocTypeFieldMatchQuery();
				this.InitQuery(query);
			}

			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{	
			return new ReportFilterDocTypeFieldMatch(row);
		}

		protected override esEntity CreateEntity()
		{	
			return new ReportFilterDocTypeFieldMatch();
		}	

		[Browsable(false)]
		public ReportFilterDocTypeFieldMatchQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ReportFilterDocTypeFieldMatchQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(ReportFilterDocTypeFieldMatchQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		public ReportFilterDocTypeFieldMatch AddNew()
		{
			ReportFilterDocTypeFieldMatch entity = base.AddNewEntity() as ReportFilterDocTypeFieldMatch;
			
			return entity;
		}		
		
		public ReportFilterDocTypeFieldMatch FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as ReportFilterDocTypeFieldMatch;
		}
		
		/// <summary>
		/// Walks the non-generic enumerator and casts each item with as, so an item of another type
		/// comes out as null instead of throwing.
		/// </summary>
		IEnumerator<ReportFilterDocTypeFieldMatch> IEnumerable<ReportFilterDocTypeFieldMatch>.GetEnumerator() {
		   IEnumerable enumerable = (IEnumerable)this;
		   foreach (object item in enumerable)
			   yield return item as ReportFilterDocTypeFieldMatch;
		}
		
		private ReportFilterDocTypeFieldMatchQuery query;
	}
}
