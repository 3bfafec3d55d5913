/*
 * Loads and holds ReportSegment entities through EntitySpaces. LoadByReportTemplateId filters and
 * orders the single lazily created ReportSegmentQuery held in the query field. The Query property,
 * GetDynamicQuery and Load share that query, and QueryReset or Load replaces it.
 * FindByDocTypeFieldId and the List conversion work only on entities already loaded. They reach
 * those entities through the typed enumerator, which casts the base collection's items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [System.Xml.Serialization.XmlType("ReportSegmentCollection")]
    public class ReportSegmentCollection : esReportSegmentCollection, System.Collections.Generic.IEnumerable<ReportSegment>
    {
        #region LoadByReportTemplateId

        /// <summary>
        /// Adds the template filter and an ascending ItemOrder sort to the shared query and runs
        /// it. A second call without QueryReset adds another condition and another sort to the same
        /// query.
        /// </summary>
        public bool LoadByReportTemplateId(Guid reportTemplateId)
        {
            this.Query.Where(Query.ReportTemplateId.Equal(reportTemplateId));
            this.Query.OrderBy(Query.ItemOrder.Ascending);
            return this.Query.Load();
        }
        #endregion

        /// <summary>
        /// Scans the loaded segments one by one and skips those with no DocTypeFieldId. Returns the
        /// first match in enumeration order, or null when none matches; no database query is made.
        /// </summary>
        public ReportSegment FindByDocTypeFieldId(Guid key)
        {
            foreach (ReportSegment entity in (System.Collections.Generic.IEnumerable<ReportSegment>)this)
            {
                if (entity.DocTypeFieldId.HasValue)
                {
                    if (entity.DocTypeFieldId.Value == key)
                    {
                        return entity;
                    }
                }
            }
            return null;
        }

        public ReportSegmentCollection()
        {
        }

        /// <summary>
        /// Returns a new List of the same entity references. A null collection throws
        /// NullReferenceException.
        /// </summary>
        public static implicit operator System.Collections.Generic.List<ReportSegment>(ReportSegmentCollection coll)
        {
            System.Collections.Generic.List<ReportSegment> list = new System.Collections.Generic.List<ReportSegment>();
            foreach (ReportSegment entity in (System.Collections.Generic.IEnumerable<ReportSegment>)coll)
            {
                list.Add(entity);
            }
            return list;
        }

        #region Query Logic
        protected override IMetadata Meta
        {
            get { return ReportSegmentMetadata.Meta(); }
        }

        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new ReportSegmentQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }
        #endregion

        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new ReportSegment(row);
        }

        protected override esEntity CreateEntity()
        {
            return new ReportSegment();
        }

        #region Ad Hoc Query Source 
        [System.ComponentModel.Browsable(false)]
        public ReportSegmentQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new ReportSegmentQuery();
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
        /// The caller's query replaces the cached one, including any template filter set earlier,
        /// and is bound by InitQuery before it runs.
        /// </summary>
        public bool Load(ReportSegmentQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
        #endregion

        public ReportSegment AddNew()
        {
            ReportSegment entity = base.AddNewEntity() as ReportSegment;
            return entity;
        }

        /// <summary>
        /// Returns null when no loaded segment has this key.
        /// </summary>
        public ReportSegment FindByPrimaryKey(Guid id)
        {
            return base.FindByPrimaryKey(id) as ReportSegment;
        }

        #region IEnumerable<ReportSegment> Members

        /// <summary>
        /// Items from the base enumerator that are not ReportSegment are yielded as null.
        /// </summary>
        System.Collections.Generic.IEnumerator<ReportSegment> System.Collections.Generic.IEnumerable<ReportSegment>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
            System.Collections.IEnumerator baseEnumerator = enumerable.GetEnumerator();
            while (baseEnumerator.MoveNext())
                yield return baseEnumerator.Current as ReportSegment;
        }

        #endregion
		
		private ReportSegmentQuery query;
	}
}
