/*
 * Typed EntitySpaces collection of report filter packet template rows, with one filtered load by
 * report template. Query, GetDynamicQuery and Load share a single lazily built query field, so
 * conditions build up on it until QueryReset or Load replaces it. AddNew, FindByPrimaryKey, typed
 * enumeration and the List conversion cast the base collection's entities to
 * ReportFilterPacketTemplate.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("ReportFilterPacketTemplateCollection")]
	public class ReportFilterPacketTemplateCollection : esReportFilterPacketTemplateCollection, IEnumerable<ReportFilterPacketTemplate>
	{
	    #region Convenience Methods

        /// <summary>
        /// Adds the condition to the cached Query, so any earlier conditions on it still apply;
        /// call QueryReset first for a load filtered only by this report template.
        /// </summary>
        public bool LoadByReportTemplateId(Guid reportTemplateId)
        {
            this.Query.Where(this.Query.ReportTemplateId.Equal(reportTemplateId));
            return this.Query.Load();
        }

	    #endregion
        public ReportFilterPacketTemplateCollection()
		{
		}
	
		/// <summary>
		/// Copies the current items into a new list that later collection changes do not affect.
		/// </summary>
		public static implicit operator List<ReportFilterPacketTemplate>(ReportFilterPacketTemplateCollection coll)
		{
			List<ReportFilterPacketTemplate> list = new List<ReportFilterPacketTemplate>();
			
			foreach (ReportFilterPacketTemplate emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		
		#region Protected Methods
		
		protected override IMetadata Meta
		{
			get { return ReportFilterPacketTemplateMetadata.Meta(); }
		}
		
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (null == this.query)
			{
				this.query = new ReportFilterPacketTemplateQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new ReportFilterPacketTemplate(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new ReportFilterPacketTemplate();
		}
		
		#endregion
		
		
		[BrowsableAttribute( false )]
		public ReportFilterPacketTemplateQuery Query
		{
			get
			{
				if (null == this.query)
				{
					this.query = new ReportFilterPacketTemplateQuery();
					this.InitQuery(this.query);
				}
			
				return this.query;
			}
		}
		
		/// <summary>
		/// The next Query access builds a fresh, initialised query.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		
		
		public bool Load(ReportFilterPacketTemplateQuery query)
		{
			// The caller's query replaces the cached one and is initialised for this collection
			// before loading.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		public ReportFilterPacketTemplate AddNew()
		{
			ReportFilterPacketTemplate entity = base.AddNewEntity() as ReportFilterPacketTemplate;
			
			return entity;
		}

		public ReportFilterPacketTemplate FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as ReportFilterPacketTemplate;
		}

		#region IEnumerable<ReportFilterPacketTemplate> Members
		System.Collections.Generic.IEnumerator<ReportFilterPacketTemplate> System.Collections.Generic.IEnumerable<ReportFilterPacketTemplate>.GetEnumerator()
        {
            System.Collections.IEnumerable enumer = this as System.Collections.IEnumerable;
            System.Collections.IEnumerator i = enumer.GetEnumerator();
            while (i.MoveNext())
            {
                // Items of another type come out as null.
                yield return i.Current as ReportFilterPacketTemplate;
            }
        }
		#endregion
		
		private ReportFilterPacketTemplateQuery query;
	}
}
