/*
 * Wraps the generated report template collection base so callers get typed ReportTemplate access
 * over EntitySpaces loading. A single lazily built ReportTemplateQuery field is shared by the
 * Query property, GetDynamicQuery and Load. Conditions added through Query are therefore the ones
 * a later load runs. QueryReset drops that field so the next access starts from a blank query, and
 * LoadAll adds a name sort to the shared query before loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("ReportTemplateCollection")]	
	public class ReportTemplateCollection : esReportTemplateCollection, IEnumerable<ReportTemplate>
	{
        private ReportTemplateQuery query;
        
        /// <summary>
        /// Adds an ascending Name sort to the shared query, then hands off to the base LoadAll.
        /// </summary>
        public override bool LoadAll()
        {
            this.Query.OrderBy(this.Query.Name.Ascending);
            return base.LoadAll();
        }

		public ReportTemplateCollection()
		{

		}

        /// <summary>
        /// Builds a new List by walking the typed enumerator below; the list holds the same entity
        /// references the collection holds.
        /// </summary>
        public static implicit operator List<ReportTemplate>(ReportTemplateCollection coll)
        {
            List<ReportTemplate> list = new List<ReportTemplate>();
            foreach (ReportTemplate emp in coll)
                list.Add(emp);
            return list;
        }

        protected override EntitySpaces.Interfaces.IMetadata Meta
        {
            get
            {
                return ReportTemplateMetadata.Meta();
            }
        }

		override protected esDynamicQuery GetDynamicQuery()
		{
			// Created and initialised against this collection on first use, so GetDynamicQuery and
			// Query hand out the same instance.
			if(null == query)
			{
				query = new ReportTemplateQuery();
                this.InitQuery(query);
			}
			return query;
		}
		
		override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new ReportTemplate(row);
		}
		
		override protected esEntity CreateEntity()
		{
			return new ReportTemplate();
		}

		[BrowsableAttribute(false)]
		public ReportTemplateQuery Query
		{
			get
			{
				if(null == query)
				{
					query = new ReportTemplateQuery();
					this.InitQuery(query);
				}
				return query;
			}
		}

        public void QueryReset()
        {
            query = null;
        }

		public bool Load(ReportTemplateQuery query)
		{
			// Replaces the shared query, so later reads of Query return the caller's instance with
			// its conditions.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

        public ReportTemplate AddNew()
        {
            ReportTemplate entity = this.AddNewEntity() as ReportTemplate;

            return entity;
        }

        public ReportTemplate FindByPrimaryKey(Guid id)
        {
            // The cast to object selects the base overload; without it this call would bind to
            // this same method again.
            return this.FindByPrimaryKey((object)id) as ReportTemplate;
        }

        #region IEnumerable<ReportTemplate> Members

        IEnumerator<ReportTemplate> IEnumerable<ReportTemplate>.GetEnumerator()
        {
            IEnumerable items = this;
            foreach (object item in items)
            {
                // Items that are not a ReportTemplate come through as null rather than throwing.
                yield return item as ReportTemplate;
            }
        }

        #endregion
	}

	[Serializable]
	public class ReportTemplateQuery : esReportTemplateQuery
	{
		public ReportTemplateQuery()
		{
		}

		public ReportTemplateQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
