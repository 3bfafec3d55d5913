/*
 * Typed collection of ReportFilterSystemField entities. LoadByReportTemplateId filters the lazily
 * built query by template and loads it. Query, GetDynamicQuery and Load all use that one query
 * field, and QueryReset clears it. Entities are built through the factory overrides. The
 * collection converts implicitly to a List and enumerates as typed items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	[Serializable]
	[XmlType("ReportFilterSystemFieldCollection")]
	public class ReportFilterSystemFieldCollection : esReportFilterSystemFieldCollection, IEnumerable<ReportFilterSystemField>
	{
		/// <summary>
		/// Adds a ReportTemplateId equality condition to the query held by Query, creating the
		/// query if needed, and returns the result of its Load.
		/// </summary>
		public bool LoadByReportTemplateId(System.Guid reportTemplateId)
		{
			Query.Where(Query.ReportTemplateId.Equal(reportTemplateId));
			return Query.Load();
		}

		public ReportFilterSystemFieldCollection()
		{
		}

		/// <summary>
		/// Copies each entity into a new List that shares the entity objects; a null collection
		/// throws in the foreach.
		/// </summary>
		public static implicit operator List<ReportFilterSystemField> (ReportFilterSystemFieldCollection coll)
		{
			var list = new List<ReportFilterSystemField>();
			
			foreach (ReportFilterSystemField emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		
		protected override IMetadata Meta => ReportFilterSystemFieldMetadata.Meta();

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ReportFilterSystemFieldQuery();
				this.InitQuery(query);
			}

			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{	
			return new ReportFilterSystemField(row);
		}

		protected override esEntity CreateEntity()
		{	
			return new ReportFilterSystemField();
		}	

		[Browsable(false)]
		public ReportFilterSystemFieldQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ReportFilterSystemFieldQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(ReportFilterSystemFieldQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		public ReportFilterSystemField AddNew()
		{
			ReportFilterSystemField entity = base.AddNewEntity() as ReportFilterSystemField;
			
			return entity;
		}		
		
		/// <summary>
		/// The as cast turns a result of any other type into null instead of throwing.
		/// </summary>
		public ReportFilterSystemField FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as ReportFilterSystemField;
		}
		
		IEnumerator<ReportFilterSystemField> IEnumerable<ReportFilterSystemField>.GetEnumerator() {
		   IEnumerable enumerable = (IEnumerable)this;
		   foreach (object item in enumerable)
			   yield return item as ReportFilterSystemField;
		}
		
		private ReportFilterSystemFieldQuery query;
	}
}
