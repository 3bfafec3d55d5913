/*
 * Represents one input item of a capture job, along with the queries that choose which item to
 * process next. Items share an ItemGroup Guid and are ordered within a group by ItemOrder; the
 * group's last item may carry LastItemInGroup. LoadNextForSplit waits for that flag, or for five
 * quiet minutes, before handing out the next unsplit item of a group. The entity owns one
 * CaptureJobInputItemData row and a collection of single-page image items, each loaded lazily and
 * registered with the base class as a post-save child whose foreign key is filled from this item's
 * Id; the parent CaptureJob is registered to save first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using OpenMcdf;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]

    public class CaptureJobInputItem : esCaptureJobInputItem
    {
        /// <summary>
        /// How long a group without a flagged last item may go without a write before
        /// LoadNextForSplit treats it as complete anyway.
        /// </summary>
        private TimeSpan _waitForLastItemTimeout = TimeSpan.FromMinutes(5);

        #region Constructors
        public CaptureJobInputItem()
        {
        }

        public CaptureJobInputItem(DataRow row)
            : base(row)
        {
        }
        #endregion // Constructors

        #region AddNew Override
        /// <summary>
        /// Touching CaptureJobInputItemData creates the data child and registers it for saving, so
        /// every new item gets one. A fresh ItemGroup puts each new item in its own group until a
        /// caller assigns another, and the creation time is recorded in UTC ticks for the ordering
        /// and timeout checks.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();
            this.CaptureJobInputItemData.AddNew();
            this.ItemGroup = Guid.NewGuid();
            this.LastItemInGroup = false;
            this.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
            this.Name = "";
            this.NoQCardMessageSent = false;
            this.SinglePageSplitComplete = false;
            this.QCardId = null;
            this.EmailCaptureFieldsXml = "";
            this.DirectScanLastPage = false;
        }
        #endregion AddNew Override

        #region Save Override
        public override void Save()
        {
            base.Save();
        }
        #endregion Save Override

        #region Loads
        /// <summary>
        /// Loads at most one item of the job: lowest Priority first, then the oldest write, then
        /// the lowest ItemOrder.
        /// </summary>
        public bool LoadTop(Guid captureJobId)
        {
            this.Query.Where(this.Query.CaptureJobId.Equal(captureJobId));
            this.Query.OrderBy(
                this.Query.Priority.Ascending,
                this.Query.LastWriteTimeUtcTicks.Ascending,
                this.Query.ItemOrder.Ascending);
            this.Query.es.Top = 1;
            return this.Query.Load();
        }
        /// <summary>
        /// Finds the job's earliest item by ItemOrder that is neither split nor queued, then loads
        /// the first item of that item's whole group, which may itself be split or queued already.
        /// Returns false when no such unsplit, unqueued item exists.
        /// </summary>
        public bool LoadItemGroupTopWhereNotQueuedAndSplitIncomplete(Guid captureJobId)
        {
            CaptureJobInputItem cjiiNotQueued = new CaptureJobInputItem();
            CaptureJobInputItemQuery cjiiNotQueuedQuery = cjiiNotQueued.Query;
            cjiiNotQueuedQuery.Where(cjiiNotQueuedQuery.CaptureJobId == captureJobId
                && cjiiNotQueuedQuery.SinglePageSplitComplete == false
                && cjiiNotQueuedQuery.QueuedForSplit == false);
            cjiiNotQueuedQuery.OrderBy(cjiiNotQueuedQuery.ItemOrder.Ascending);
            cjiiNotQueuedQuery.es.Top = 1;
            // On success the helper entity holds the found row, whose ItemGroup drives the second
            // query.
            if (!cjiiNotQueuedQuery.Load())
            {
                return false;
            }
            CaptureJobInputItemQuery cjiiQuery = this.Query;
            cjiiQuery.Where(cjiiQuery.CaptureJobId == captureJobId
                && cjiiQuery.ItemGroup == cjiiNotQueued.ItemGroup);
            cjiiQuery.OrderBy(cjiiQuery.ItemOrder.Ascending);
            cjiiQuery.es.Top = 1;
            return cjiiQuery.Load();
        }
        /// <summary>
        /// Uses a subquery that selects the given item's ItemGroup, then loads the group's first
        /// item by ItemOrder. That is the given item itself when it comes first; an unknown id
        /// yields no group and false.
        /// </summary>
        public bool LoadTopItemInSameItemGroupAsId(Guid id)
        {
            CaptureJobInputItemQuery cjiiInnerQuery = new CaptureJobInputItemQuery("cjiiSub");
            cjiiInnerQuery.Select(cjiiInnerQuery.ItemGroup).Where(cjiiInnerQuery.Id == id);
            CaptureJobInputItemQuery cjiiQuery = this.Query;
            cjiiQuery.Select(cjiiQuery).Where(cjiiQuery.ItemGroup.Equal(cjiiInnerQuery)).OrderBy(cjiiQuery.ItemOrder.Ascending);
            // Sets the outer alias so it stays distinct from the "cjiiSub" alias used inside the
            // subquery.
            cjiiQuery.es.JoinAlias = "cjii";
            cjiiQuery.es.Top = 1;
            return cjiiQuery.Load();
        }
        public bool LoadNextForSplit(Guid captureJobId, Guid itemGroupId)
        {
            // Get the next item that needs to be split that's in the same group as the last item split.
            CaptureJobInputItem cjii = new CaptureJobInputItem();
            CaptureJobInputItemQuery cjiiQuery = cjii.Query;
            // Fetches only Id and ItemGroup, since the full row is loaded later by primary key.
            cjiiQuery.Select(cjiiQuery.Id, cjiiQuery.ItemGroup);
            cjiiQuery.Where(cjiiQuery.CaptureJobId == captureJobId,
                cjiiQuery.SinglePageSplitComplete == false,
                cjiiQuery.QueuedForSplit == false,
                cjiiQuery.ItemGroup == itemGroupId);
            cjiiQuery.OrderBy(cjiiQuery.Priority.Ascending, cjiiQuery.ItemOrder.Ascending);
            cjiiQuery.es.Top = 1;
            if (!cjiiQuery.Load())
            {
                return false;
            }
            // The id is kept because cjii is replaced by a new entity for the second query.
            Guid id = (Guid)cjii.Id;
            // See if the last item in the group has arrived.
            cjii = new CaptureJobInputItem();
            cjiiQuery = cjii.Query;
            cjiiQuery.Select(cjiiQuery.LastItemInGroup, cjiiQuery.LastWriteTimeUtcTicks);
            cjiiQuery.Where(cjiiQuery.CaptureJobId == captureJobId,
                cjiiQuery.ItemGroup == itemGroupId);
            // The item with the highest ItemOrder is the group's newest, and its flag and write
            // time decide whether the group is complete.
            cjiiQuery.OrderBy(cjiiQuery.ItemOrder.Descending);
            cjiiQuery.es.Top = 1;
            if (!cjiiQuery.Load())
            {
                return false;
            }
            // With no last-item flag, the group waits while its newest write is at most five
            // minutes old. For example, written 4 minutes ago returns false, written 6 minutes ago
            // proceeds, and exactly 5 minutes still waits because the check uses <=.
            if (!(bool)cjii.LastItemInGroup)
            {
                DateTime lastWriteTimeUtc = new DateTime((long)cjii.LastWriteTimeUtcTicks);
                if ((DateTime.UtcNow.Subtract(lastWriteTimeUtc)) <= this._waitForLastItemTimeout)
                {
                    return false;
                }
            }
            // Loads the full chosen row into this instance; returns false if that row no longer
            // exists.
            return this.LoadByPrimaryKey(id);
        }
        /// <summary>
        /// Flags the group's item with the highest ItemOrder as last and saves it. Returns true
        /// when it was already flagged or after saving, and false when the group has no item or
        /// that row cannot be reloaded.
        /// </summary>
        public static bool MarkLastItemInGroup(Guid captureJobId, Guid itemGroupId)
        {
            CaptureJobInputItem cjii = new CaptureJobInputItem();
            CaptureJobInputItemQuery cjiiQuery = cjii.Query;
            cjiiQuery.Select(cjiiQuery.Id, cjiiQuery.LastItemInGroup);
            cjiiQuery.Where(cjiiQuery.CaptureJobId == captureJobId,
                cjiiQuery.ItemGroup == itemGroupId);
            cjiiQuery.OrderBy(cjiiQuery.ItemOrder.Descending);
            cjiiQuery.es.Top = 1;
            if (!cjiiQuery.Load())
            {
                return false;
            }
            if ((bool)cjii.LastItemInGroup)
            {
                return true;
            }
            // The first query fetched only Id and the flag, so the row is reloaded in full before
            // it is saved.
            CaptureJobInputItem cjii2 = new CaptureJobInputItem();
            if (!cjii2.LoadByPrimaryKey((Guid)cjii.Id))
            {
                return false;
            }
            cjii2.LastItemInGroup = true;
            cjii2.Save();
            return true;
        }
        /// <summary>
        /// Loads the n-th item, counting from 1 by ItemOrder, among the job's items whose name ends
        /// in .xml. The inner query keeps the first n rows and the outer one reverses them to take
        /// the last. For example, with xml items at ItemOrder 3, 5 and 8, n = 2 keeps 3 and 5 and
        /// returns 5; an n above the count returns the last xml item, and n = 0 loads nothing.
        /// </summary>
        public bool LoadNthXmlFile(Guid captureJobId, int n)
        {
            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT TOP 1 *");
            query.AppendFormat(" FROM (");
            query.AppendFormat("   SELECT TOP (@n) *");
            query.AppendFormat("   FROM [{0}]", this.es.Source);
            query.AppendFormat("   WHERE ([{0}].[{1}] = @captureJobId)", this.es.Source, CaptureJobInputItemMetadata.ColumnNames.CaptureJobId);
            query.AppendFormat("     AND ([{0}].[{1}] LIKE '%.xml')", this.es.Source, CaptureJobInputItemMetadata.ColumnNames.Name);
            query.AppendFormat("   ORDER BY [{0}].[{1}] ASC", this.es.Source, CaptureJobInputItemMetadata.ColumnNames.ItemOrder);
            query.AppendFormat(" ) [TopN]");
            query.AppendFormat(" ORDER BY [TopN].[{0}] DESC",
                CaptureJobInputItemMetadata.ColumnNames.ItemOrder);
            // n and the job id go in as SQL parameters; only table and column names from metadata
            // are formatted into the text.
            esParameters parms = new esParameters();
            parms.Add("n", n);
            parms.Add("captureJobId", captureJobId);
            return this.Load(esQueryType.SQL, query.ToString(), parms);
        }
        #endregion // Loads
        /// <summary>
        /// Reading the property loads or creates the data child first if it is not cached.
        /// </summary>
        public void ItemDataToFile(string filePath, bool overwrite)
        {
            this.CaptureJobInputItemData.ItemDataToFile(filePath, overwrite);
        }
        /// <summary>
        /// Returns the number of image item rows linked to this item. Needs a saved item, because
        /// Id.Value throws when Id is null.
        /// </summary>
        public int SinglePageImageItemCount()
        {
            CaptureJobSinglePageImageItem cjsii = new CaptureJobSinglePageImageItem();
            cjsii.Query.Where(cjsii.Query.CaptureJobInputItemId.Equal(this.Id.Value));
            cjsii.Query.es.CountAll = true;
            return (int)cjsii.Query.ExecuteScalar();
        }

        #region Deep Save

        /// <summary>
        /// Backing fields for the lazily loaded children; null means not yet loaded or explicitly
        /// cleared.
        /// </summary>
        private CaptureJobInputItemData _CaptureJobInputItemData;
        private CaptureJobSinglePageImageItemCollection _CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId;

        [System.Xml.Serialization.XmlIgnore]
        public CaptureJobInputItemData CaptureJobInputItemData
        {
            get
            {
                // Created and registered only once. It is filled from the database only when this
                // item already has an Id, so a new item gets an empty child.
                if (this._CaptureJobInputItemData == null)
                {
                    this._CaptureJobInputItemData = new CaptureJobInputItemData();
                    // Uses the same connection name so the child reads from and writes to the same
                    // database as this item.
                    this._CaptureJobInputItemData.es.Connection.Name = this.es.Connection.Name;
                    // Registers the child to be saved after this item, which gives
                    // ApplyPostOneSaveKeys a chance to copy in the new Id.
                    this.SetPostOneSave("CaptureJobInputItemData", this._CaptureJobInputItemData);

                    if (this.Id != null)
                    {
                        this._CaptureJobInputItemData.Query.Where(this._CaptureJobInputItemData.Query.CaptureJobInputItemId == this.Id);
                        this._CaptureJobInputItemData.Query.Load();
                    }
                }

                return this._CaptureJobInputItemData;
            }

            set
            {
                // Only null is accepted. Clearing drops the cached child and its save
                // registration, so the next get reloads it from the database.
                if (value != null) throw new Exception("'value' Must be null");

                if (this._CaptureJobInputItemData != null)
                {
                    this.RemovePostOneSave("CaptureJobInputItemData");
                    this._CaptureJobInputItemData = null;
                    this.OnPropertyChanged("CaptureJobInputItemData");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public CaptureJobSinglePageImageItemCollection CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId
        {
            get
            {
                if (this._CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId == null)
                {
                    this._CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId = new CaptureJobSinglePageImageItemCollection();
                    this._CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId.es.Connection.Name = this.es.Connection.Name;
                    // Registers the collection to be saved after this item; ApplyPostSaveKeys
                    // fills the key on entries added before this item had an Id.
                    this.SetPostSave("CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId", this._CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId);

                    if (this.Id != null)
                    {
                        this._CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId.Query.Where(this._CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId.Query.CaptureJobInputItemId == this.Id);
                        this._CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId.Query.Load();

                        // Auto-hookup Foreign Keys
                        this._CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId.fks.Add(CaptureJobSinglePageImageItemMetadata.ColumnNames.CaptureJobInputItemId, this.Id);
                    }
                }

                return this._CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId;
            }

            set
            {
                // As with the data child, only null is accepted, and clearing makes the next get
                // reload the collection.
                if (value != null) throw new Exception("'value' Must be null");

                if (this._CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId != null)
                {
                    this.RemovePostSave("CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId");
                    this._CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId = null;

                    this.OnPropertyChanged("CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId");
                }
            }
        }

        /// <summary>
        /// Loaded lazily, and only when CaptureJobId is set. It is registered as a pre-save so the
        /// job is saved before this item and ApplyPreSaveKeys can copy its Id.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public CaptureJob UpToCaptureJobByCaptureJobId
        {
            get
            {
                if (this._UpToCaptureJobByCaptureJobId == null && CaptureJobId != null)
                {
                    this._UpToCaptureJobByCaptureJobId = new CaptureJob();
                    this._UpToCaptureJobByCaptureJobId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToCaptureJobByCaptureJobId", this._UpToCaptureJobByCaptureJobId);
                    this._UpToCaptureJobByCaptureJobId.Query.Where(this._UpToCaptureJobByCaptureJobId.Query.Id == this.CaptureJobId);
                    this._UpToCaptureJobByCaptureJobId.Query.Load();
                }

                return this._UpToCaptureJobByCaptureJobId;
            }

            set
            {
                // The old registration is removed first so a replaced job is not saved along with
                // this item.
                this.RemovePreSave("UpToCaptureJobByCaptureJobId");

                bool changed = this._UpToCaptureJobByCaptureJobId != value;

                if (value == null)
                {
                    this.CaptureJobId = null;
                    this._UpToCaptureJobByCaptureJobId = null;
                }
                else
                {
                    // An unsaved job has no Id yet, so CaptureJobId may stay null here until
                    // ApplyPreSaveKeys copies the Id at save time.
                    this.CaptureJobId = value.Id;
                    this._UpToCaptureJobByCaptureJobId = value;
                    this.SetPreSave("UpToCaptureJobByCaptureJobId", this._UpToCaptureJobByCaptureJobId);
                }

                // PropertyChanged is raised only when the reference actually differs from the
                // cached one.
                if (changed)
                {
                    this.OnPropertyChanged("UpToCaptureJobByCaptureJobId");
                }
            }
        }


        /// <summary>
        /// Exposes the image item collection as the only hierarchical child property; the data row
        /// and the parent job are not listed.
        /// </summary>
        override protected List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            props.Add(new esPropertyDescriptor(this, "CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId", typeof(CaptureJobSinglePageImageItemCollection), new CaptureJobSinglePageImageItem()));

            return props;
        }
        
        override protected void ApplyPreSaveKeys()
        {
            // Skipped for deleted items, so deleting does not rewrite the foreign key.
            if (!this.es.IsDeleted && this._UpToCaptureJobByCaptureJobId != null)
            {
                this.CaptureJobId = this._UpToCaptureJobByCaptureJobId.Id;
            }
        }
        
        override protected void ApplyPostSaveKeys()
        {
            if (this._CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId != null)
            {
                foreach (CaptureJobSinglePageImageItem obj in this._CaptureJobSinglePageImageItemCollectionByCaptureJobInputItemId)
                {
                    // Only entries still in the Added state receive the Id; existing rows keep
                    // their stored key.
                    if (obj.es.IsAdded)
                    {
                        obj.CaptureJobInputItemId = this.Id;
                    }
                }
            }
        }

        override protected void ApplyPostOneSaveKeys()
        {
            // The data child gets the key only if it is new; a loaded child already points at this
            // item.
            if (this._CaptureJobInputItemData != null && this._CaptureJobInputItemData.es.IsAdded)
            {
                this._CaptureJobInputItemData.CaptureJobInputItemId = this.Id;
            }
        }

		#endregion

        #region Housekeeping methods
        /// <summary>
        /// Shared by GetDynamicQuery, Query and Load; QueryReset nulls it so the next access starts
        /// a clean query.
        /// </summary>
        private CaptureJobInputItemQuery query;

        override protected IMetadata Meta
        {
            get
            {
                return CaptureJobInputItemMetadata.Meta();
            }
        }

        override protected esCaptureJobInputItemQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new CaptureJobInputItemQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        [System.ComponentModel.Browsable(false)]
        public CaptureJobInputItemQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new CaptureJobInputItemQuery();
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
        /// Replaces the shared query, so later Query calls return this one with its conditions.
        /// </summary>
        public bool Load(CaptureJobInputItemQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
        #endregion // Housekeeping methods
    }
}
