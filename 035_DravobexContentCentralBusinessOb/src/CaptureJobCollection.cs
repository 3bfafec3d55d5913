/*
 * Loads lists of capture jobs through EntitySpaces queries and exposes them as strongly typed
 * CaptureJob items. Both load methods inner-join each job to its document type, which lets results
 * be ordered by priority, then document type name, then job name. A single CaptureJobQuery field
 * is shared by Query, GetDynamicQuery and Load: Load replaces it, QueryReset clears it, and the
 * next access builds a fresh one. The housekeeping overrides tell the base class which metadata to
 * use and to build CaptureJob entities from rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    #region CaptureJobCollection
    [Serializable]
    [System.Xml.Serialization.XmlType("CaptureJobCollection")]
    public class CaptureJobCollection : esCaptureJobCollection, IEnumerable<CaptureJob>
    {
        private CaptureJobQuery query;

        public CaptureJobCollection()
        {
        }

        /// <summary>
        /// Passes null, so no Enabled filter is applied.
        /// </summary>
        public override bool LoadAll()
        {
            return this.LoadAll(null);
        }

        /// <summary>
        /// With enabled null, jobs load whatever their Enabled value; true or false keeps only jobs
        /// with that value.
        /// </summary>
        public bool LoadAll(bool? enabled)
        {
            CaptureJobQuery captureJobQuery = new CaptureJobQuery("[cj]");
            DocTypeQuery docTypeQuery = new DocTypeQuery("[dt]");
            if (enabled.HasValue)
            {
                captureJobQuery.Where(captureJobQuery.Enabled == enabled.Value);
            }
            // The inner join drops any job whose DocTypeId matches no document type, and it makes
            // the document type name available for ordering.
            captureJobQuery.InnerJoin(docTypeQuery).On(captureJobQuery.DocTypeId == docTypeQuery.Id);
            captureJobQuery.OrderBy(
                captureJobQuery.Priority.Ascending,
                docTypeQuery.Name.Ascending,
                captureJobQuery.Name.Ascending);
            return this.Load(captureJobQuery);
        }

        /// <summary>
        /// Selects only the Id column, so the loaded entities carry ids but no other job fields.
        /// </summary>
        public bool LoadEnabledIdsWithWorkToDo()
        {
            CaptureJobQuery captureJobQuery = new CaptureJobQuery("[cj]");
            DocTypeQuery docTypeQuery = new DocTypeQuery("[dt]");
            CaptureJobInputItemQuery cjiiQuery = new CaptureJobInputItemQuery("[cjii]");
            MakeSearchableQuery makeSearchableQuery = new MakeSearchableQuery("[ms]");
            // Correlated subquery: does this job have any input items at all.
            cjiiQuery.Where(cjiiQuery.CaptureJobId == captureJobQuery.Id);
            // Counts make-searchable rows for the job's document type that point at an existing
            // document, but only when the job's descriptor type is QCard.
            makeSearchableQuery.Where(makeSearchableQuery.DocTypeId == captureJobQuery.DocTypeId
                & makeSearchableQuery.ExistingDocumentId.IsNotNull()
                & captureJobQuery.DescriptorType == CaptureDescriptorType.QCard.ToString());
            captureJobQuery.Select(captureJobQuery.Id);
            captureJobQuery.InnerJoin(docTypeQuery).On(captureJobQuery.DocTypeId == docTypeQuery.Id);
            // An enabled job qualifies if its source is Email or Folder, which counts as work
            // regardless of queued rows, or if either EXISTS subquery finds a row.
            captureJobQuery.Where(captureJobQuery.Enabled == true
                & (captureJobQuery.InputSource == CaptureInputSource.Email.ToString()
                    | captureJobQuery.InputSource == CaptureInputSource.Folder.ToString()
                    | captureJobQuery.Exists(cjiiQuery)
                    | captureJobQuery.Exists(makeSearchableQuery)));
            captureJobQuery.OrderBy(
                captureJobQuery.Priority.Ascending,
                docTypeQuery.Name.Ascending,
                captureJobQuery.Name.Ascending);
            return this.Load(captureJobQuery);
        }

        /// <summary>
        /// Copies the item references into a new list; adding to or removing from that list does
        /// not change the collection.
        /// </summary>
        public static implicit operator List<CaptureJob>(CaptureJobCollection coll)
        {
            List<CaptureJob> list = new List<CaptureJob>();
            IEnumerable<CaptureJob> captureJobs = coll;
            foreach (CaptureJob captureJob in captureJobs)
            {
                list.Add(captureJob);
            }
            return list;
        }

        #region Housekeeping methods
        override protected IMetadata Meta
        {
            get
            {
                return CaptureJobMetadata.Meta();
            }
        }

        /// <summary>
        /// Creates and initialises the query on first use, then returns the same instance until
        /// QueryReset or Load replaces it.
        /// </summary>
        override protected esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new CaptureJobQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        override protected esEntity CreateEntityForCollection(DataRow row)
        {
            return new CaptureJob(row);
        }

        override protected esEntity CreateEntity()
        {
            return new CaptureJob();
        }
        #endregion // Housekeeping methods

        [Browsable(false)]
        public CaptureJobQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new CaptureJobQuery();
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
        /// Stores the given query as the collection's query. Later calls to Query return this same
        /// query, with its conditions, until QueryReset.
        /// </summary>
        public bool Load(CaptureJobQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        public CaptureJob AddNew()
        {
            CaptureJob entity = base.AddNewEntity() as CaptureJob;
            return entity;
        }

        public CaptureJob FindByPrimaryKey(Guid id)
        {
            return base.FindByPrimaryKey(id) as CaptureJob;
        }

        #region IEnumerable<CaptureJob> Members
        /// <summary>
        /// Walks the non-generic enumerator and casts with as, so an item that is not a CaptureJob
        /// comes through as null.
        /// </summary>
        IEnumerator<CaptureJob> IEnumerable<CaptureJob>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = this;
            System.Collections.IEnumerator iterator = enumerable.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return iterator.Current as CaptureJob;
            }
        }
        #endregion // IEnumerable<CaptureJob> Members
    }
    #endregion // CaptureJobCollection
}
