/*
 * Loads, saves and counts the per-page image rows of capture jobs on top of the EntitySpaces
 * collection base. Most loaders add conditions to one cached query object. The Query property and
 * GetDynamicQuery both create that object lazily and share it, so conditions from earlier calls
 * stay on it until QueryReset or Load(query) replaces it. Other loaders send hand-built SQL: the
 * table and column names come from the metadata, and the capture job id is passed as a parameter.
 * Save deletes pages and then, in the same transaction, removes any parent input item left with no
 * pages.
 */
#region Using Directives

using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Columns = Dravobex.ContentCentral.BusinessObjects.CaptureJobSinglePageImageItemMetadata.ColumnNames;

#endregion


namespace Dravobex.ContentCentral.BusinessObjects {
    [XmlType("CaptureJobSinglePageImageItemCollection")]
    [Serializable]
    public partial class CaptureJobSinglePageImageItemCollection :
        esCaptureJobSinglePageImageItemCollection,
        IEnumerable<CaptureJobSinglePageImageItem> {

        #region Class Specific Code
        /// <summary>
        /// Cached query shared by Query, GetDynamicQuery and the Load methods; null means the next
        /// access builds and initialises a new one.
        /// </summary>
        private CaptureJobSinglePageImageItemQuery query;

        /// <summary>
        /// Loads pages of one capture job whose BuildOrder lies between those of firstItem and
        /// lastItem, in ascending BuildOrder, and returns what Query.Load returns. For example,
        /// with build orders 10 and 20, includeFirst false and includeLast true, the bounds are
        /// greater than 10 and at most 20; howManyToLoad 5 then keeps only the first five rows.
        /// Both items must have a BuildOrder, since .Value is read on each.
        /// </summary>
        public bool LoadBetween(Guid captureJobId,
            CaptureJobSinglePageImageItem firstItem,
            CaptureJobSinglePageImageItem lastItem,
            int howManyToLoad, bool includeFirst, bool includeLast) {
            // Each Where is added to the shared query, so a query that already holds conditions
            // from an earlier load is narrowed further instead of starting over.
            Query.Where(
                Query.CaptureJobId.Equal(captureJobId)
            );

            if (includeFirst) {
                Query.Where(
                    Query.BuildOrder.GreaterThanOrEqual(firstItem.BuildOrder.Value)
                );
            } else {
                Query.Where(
                    Query.BuildOrder.GreaterThan(firstItem.BuildOrder.Value)
                );
            }

            if (includeLast) {
                Query.Where(
                    Query.BuildOrder.LessThanOrEqual(lastItem.BuildOrder.Value)
                );
            } else {
                Query.Where(
                    Query.BuildOrder.LessThan(lastItem.BuildOrder.Value)
                );
            }

            // The ordering is what makes Top pick the lowest build orders rather than an arbitrary
            // subset.
            Query.OrderBy(Query.BuildOrder.Ascending);

            // Zero or a negative count leaves Top unset, so every matching row is loaded.
            if (howManyToLoad > 0) {
                Query.es.Top = howManyToLoad;
            }

            return Query.Load();
        }

        /// <summary>
        /// Loads every page of a capture job in build order. Pages are matched through their input
        /// item, joined on CaptureJobInputItemId, because the capture job filter is applied to the
        /// input item's CaptureJobId. The flag chooses between sorting by input item order alone
        /// and sorting by input item group and then order. Within one input item, pages follow
        /// their own ItemOrder.
        /// </summary>
        public bool LoadByCaptureJobForBuildOrder(Guid captureJobId,
                bool isQCardOrZonalFolderCaptureJob) {

            CaptureJobSinglePageImageItemQuery query = 
                this.Query as CaptureJobSinglePageImageItemQuery;
            // This alias names the page side of the join; the input item query is created with the
            // alias cjii.
            query.es.JoinAlias = "cjspii";

            CaptureJobInputItemQuery query1 = 
                new CaptureJobInputItemQuery("cjii");
            query.InnerJoin(query1).On(
                query.CaptureJobInputItemId == query1.Id
            );

            //return everything for the capture job
            query.Where(
                query1.CaptureJobId == captureJobId
            );

            if (isQCardOrZonalFolderCaptureJob) {
                //sort only by item order, these are presorted
                query.OrderBy(
                    query1.ItemOrder.Ascending,
                    query.ItemOrder.Ascending
                );
            } else {
                //sort by item group and item order
                //we don't sort by make patch here because it may have been
                //changed by QCards after the capture job was created
                //this is primarily for simplex capture jobs
                query.OrderBy(
                    query1.ItemGroup.Ascending,
                    query1.ItemOrder.Ascending,
                    query.ItemOrder.Ascending
                );
            }
            
            return query.Load();
        }

        /// <summary>
        /// Loads the pages of a capture job whose QCard has the ChangeDocType action. Both joins
        /// are inner, so pages lacking a matching input item or QCard are left out.
        /// </summary>
        public bool LoadDocTypeQCardItemsByCaptureJob(Guid captureJobId) {
            CaptureJobSinglePageImageItemQuery query = 
                this.Query as CaptureJobSinglePageImageItemQuery;
            query.es.JoinAlias = "cjspii";

            CaptureJobInputItemQuery query1 = 
                new CaptureJobInputItemQuery("cjii");
            QCardQuery query2 =
                new QCardQuery("qc");

            query.InnerJoin(query1).On(
                query.CaptureJobInputItemId == query1.Id
            );
            query.InnerJoin(query2).On(query.QCardId == query2.Id);

            //return everything for the capture job
            query.Where(
                query1.CaptureJobId == captureJobId
            );
            // Action is compared as text against the enum member's name, so the stored value must
            // match that spelling exactly.
            query.Where(query2.Action == QCardAction.ChangeDocType.ToString());
                
            return query.Load();
        }

        /// <summary>
        /// Loads the pages of one input item in ascending BuildOrder, on the shared query like the
        /// other typed loaders.
        /// </summary>
        public bool LoadByCaptureJobInputItem(Guid captureJobInputItemId) {
            CaptureJobSinglePageImageItemQuery query =
                this.Query as CaptureJobSinglePageImageItemQuery;

            query.Where(query.CaptureJobInputItemId == captureJobInputItemId);
            query.OrderBy(query.BuildOrder.Ascending);

            return query.Load();
        }

        /// <summary>
        /// Loads only the Id and CaptureJobId columns of pages in the capture job whose OcrComplete
        /// is 0, lowest Priority value first, so the other properties of the loaded entities stay
        /// unset.
        /// </summary>
        public bool LoadIdsNeedOcr(Guid captureJobId) {
            StringBuilder sqlText = new StringBuilder();

            sqlText.AppendFormat("SELECT [{0}].[{1}]", base.es.Source, Columns.Id);
            sqlText.AppendFormat(", [{0}].[{1}]", base.es.Source, Columns.CaptureJobId);
            sqlText.AppendFormat(" FROM [{0}]", base.es.Source);
            // Table and column names are formatted into the text, while the capture job id stays a
            // parameter whose name matches the one added below.
            sqlText.AppendFormat(" WHERE [{0}].[{1}] = @captureJobId" +
                " AND [{0}].[{2}] = 0", base.es.Source, Columns.CaptureJobId,
                    Columns.OcrComplete);
            sqlText.AppendFormat(" ORDER BY [{0}].[{1}] ASC", base.es.Source,
                Columns.Priority);

            esParameters parms = new esParameters();
            parms.Add("captureJobId", captureJobId);

            return base.Load(esQueryType.Text, sqlText.ToString(), parms);

        }

        /// <summary>
        /// Same shape as LoadIdsNeedOcr, but it picks pages whose QCardCheckComplete is 0.
        /// </summary>
        public bool LoadIdsNeedQCardDetection(Guid captureJobId) {
            StringBuilder sqlText = new StringBuilder();

            sqlText.AppendFormat("SELECT [{0}].[{1}]", base.es.Source, Columns.Id);
            sqlText.AppendFormat(", [{0}].[{1}]", base.es.Source, Columns.CaptureJobId);
            sqlText.AppendFormat(" FROM [{0}]", base.es.Source);
            sqlText.AppendFormat(" WHERE [{0}].[{1}] = @captureJobId" +
                " AND [{0}].[{2}] = 0", base.es.Source, Columns.CaptureJobId,
                    Columns.QCardCheckComplete);
            sqlText.AppendFormat(" ORDER BY [{0}].[{1}] ASC", base.es.Source,
                Columns.Priority);

            esParameters parms = new esParameters();
            parms.Add("captureJobId", captureJobId);

            return base.Load(esQueryType.Text, sqlText.ToString(), parms);
        }

        /// <summary>
        /// Loads just the Id column for every page of the capture job; there is no ORDER BY, so
        /// rows come back in whatever order the database returns.
        /// </summary>
        public bool LoadIdsForCaptureJobId(Guid captureJobId) {
            esParameters parms = new esParameters();
            StringBuilder sqlText = new StringBuilder();

            sqlText.AppendFormat("SELECT [{0}].[{1}]", base.es.Source, Columns.Id);
            sqlText.AppendFormat(" FROM [{0}]", base.es.Source);
            sqlText.AppendFormat(" WHERE [{0}].[{1}] = @captureJobId",
                base.es.Source, Columns.CaptureJobId);

            parms.Add("captureJobId", captureJobId);
            return base.Load(esQueryType.Text, sqlText.ToString(), parms);
        }

        /// <summary>
        /// Deletes, across all capture jobs, every page row whose input item has QueuedForSplit 1
        /// and SinglePageSplitComplete 0. The two collections are created only to read their table
        /// names.
        /// </summary>
        public static void ResetAllQueuedForSplit() {
            CaptureJobSinglePageImageItemCollection coll =
                new CaptureJobSinglePageImageItemCollection();
            CaptureJobInputItemCollection collCjii =
                new CaptureJobInputItemCollection();

            StringBuilder sqlText = new StringBuilder();

            // The double FROM is the Transact-SQL form of a joined delete: the first names the
            // table rows are removed from, the second starts the join.
            sqlText.AppendFormat("DELETE FROM [{0}] FROM [{0}]", coll.es.Source);
            sqlText.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                collCjii.es.Source, coll.es.Source,
                CaptureJobSinglePageImageItemMetadata.ColumnNames.CaptureJobInputItemId,
                CaptureJobInputItemMetadata.ColumnNames.Id);
            sqlText.AppendFormat(" WHERE [{0}].[{1}] = 1 AND [{0}].[{2}] = 0",
                collCjii.es.Source,
                CaptureJobInputItemMetadata.ColumnNames.QueuedForSplit,
                CaptureJobInputItemMetadata.ColumnNames.SinglePageSplitComplete);

            coll.ExecuteNonQuery(esQueryType.Text, sqlText.ToString());
        }

        /// <summary>
        /// Saves all changes and then deletes any input item that no longer has pages. Both steps
        /// run inside one DatabaseTransactionScope and commit only if scope.Complete is reached; an
        /// exception before that skips it.
        /// </summary>
        public override void Save() {
            using (DatabaseTransactionScope scope = new DatabaseTransactionScope()) {
                //keep track of capture job input item IDs
                Dictionary<Guid, Guid> dict = new Dictionary<Guid, Guid>();
                // The current filter is kept so the finally block can restore it even if reading a
                // parent throws.
                DataViewRowState rowState = base.RowStateFilter;
                try {
                    // With the filter on Deleted, Count and the indexer see only the rows marked
                    // for deletion.
                    base.RowStateFilter = DataViewRowState.Deleted;
                    for (int i = 0; i < base.Count; i++) {
                        CaptureJobSinglePageImageItem item = this[i];
                        // A deleted DataRow's current values can't be read, so the delete is
                        // undone long enough to reach the parent input item id and is reapplied by
                        // MarkAsDeleted below.
                        item.RejectChanges();
                        Guid captureJobInputItemId =
                            item.UpToCaptureJobInputItemByCaptureJobInputItemId.Id.Value;
                        // The dictionary serves as a set, so a parent shared by several deleted
                        // pages is checked only once.
                        if (!dict.ContainsKey(captureJobInputItemId)) {
                            dict.Add(captureJobInputItemId, captureJobInputItemId);
                        }

                        item.MarkAsDeleted();
                    }
                } finally {
                    base.RowStateFilter = rowState;
                }

                base.Save(); //save at once for proper working

                //now that we've deleted the capture job pages, make sure each
                //capture job input item has at least one page left
                if (dict.Count > 0) {
                    CaptureJobInputItemCollection cjiiDeleteCollection =
                        new CaptureJobInputItemCollection();
                    foreach (Guid key in dict.Keys) {
                        CaptureJobInputItem cjii =
                            new CaptureJobInputItem();
                        // The page count is taken after base.Save, so it reflects the pages just
                        // removed; a key that no longer loads is skipped.
                        if (cjii.LoadByPrimaryKey(key) &&
                            cjii.SinglePageImageItemCount() < 1) {
                            //hm, the capture job input item has no pages
                            //remove it as well
                            cjiiDeleteCollection.AttachEntity(cjii);
                        }
                    }

                    //save/remove any orphaned

                    if (cjiiDeleteCollection.Count > 0) {
                        // The orphans are attached first and then marked deleted, so one Save
                        // removes them all.
                        cjiiDeleteCollection.MarkAllAsDeleted();
                        cjiiDeleteCollection.Save();
                    }
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// Returns the number of rows in the whole table with no filter; CountAll turns the
        /// throwaway entity's query into a count query.
        /// </summary>
        public static int GetCount() {
            //get it fast "SELECT Count(*) FROM"
            CaptureJobSinglePageImageItem test =
                new CaptureJobSinglePageImageItem();
            CaptureJobSinglePageImageItemQuery query =
                test.Query;

            query.es.CountAll = true;

            return (int)query.ExecuteScalar();
        }

        /// <summary>
        /// Copies the entities into a new List in collection order; adding to or removing from the
        /// list doesn't change the collection.
        /// </summary>
        public static implicit operator List<CaptureJobSinglePageImageItem>(
                CaptureJobSinglePageImageItemCollection coll) {
            List<CaptureJobSinglePageImageItem> list =
                new List<CaptureJobSinglePageImageItem>();

            foreach (CaptureJobSinglePageImageItem emp in coll) {
                list.Add(emp);
            }

            return list;
        }
        #endregion

        /// <summary>
        /// Metadata the base class reads for this entity's table and columns.
        /// </summary>
        protected override IMetadata Meta {
            get {
                return CaptureJobSinglePageImageItemMetadata.Meta();
            }
        }

        /// <summary>
        /// Returns the same lazily built query as the Query property, so base-class loads and the
        /// typed loaders here share one query object.
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery() {
            if (this.query == null) {
                this.query = new CaptureJobSinglePageImageItemQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Wraps each loaded DataRow in a typed entity.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row) {
            return new CaptureJobSinglePageImageItem(row);
        }

        protected override esEntity CreateEntity() {
            return new CaptureJobSinglePageImageItem();
        }

        #region Query Logic

        [BrowsableAttribute(false)]
        public CaptureJobSinglePageImageItemQuery Query {
            // InitQuery links the new query to this collection, which is what lets Query.Load fill
            // it.
            get {
                if (this.query == null) {
                    this.query = new CaptureJobSinglePageImageItemQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// Drops the cached query so the next load starts without earlier conditions, joins or
        /// ordering.
        /// </summary>
        public void QueryReset() {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's, links it to this collection and loads; the
        /// caller's query stays cached for later calls.
        /// </summary>
        public bool Load(CaptureJobSinglePageImageItemQuery query) {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion


        #region Data Properties

        // This is for strong typing of returned objects

        public CaptureJobSinglePageImageItem AddNew() {
            CaptureJobSinglePageImageItem entity =
                this.AddNewEntity() as CaptureJobSinglePageImageItem;
            return entity;
        }

        /// <summary>
        /// Boxes the Guid to reach the base object overload and casts the result to the typed
        /// entity.
        /// </summary>
        public CaptureJobSinglePageImageItem FindByPrimaryKey(System.Guid id) {
            return this.FindByPrimaryKey((object) id) as CaptureJobSinglePageImageItem;
        }
        #endregion

        #region IEnumerable<CaptureJobSinglePageImageItem> Members

        /// <summary>
        /// Walks the non-generic enumerator and casts each element; an element of another type
        /// comes out as null rather than throwing.
        /// </summary>
        IEnumerator<CaptureJobSinglePageImageItem> IEnumerable<CaptureJobSinglePageImageItem>.GetEnumerator() {
            IEnumerable enumerable = this as IEnumerable;
            IEnumerator iterator = enumerable.GetEnumerator();
            while (iterator.MoveNext()) {
                yield return iterator.Current as CaptureJobSinglePageImageItem;
            }
        }
        #endregion
    }
}
