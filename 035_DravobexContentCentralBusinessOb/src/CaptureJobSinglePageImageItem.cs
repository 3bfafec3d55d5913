/*
 * Represents one scanned page of a capture job as an EntitySpaces entity, and holds the rules for
 * finding and removing pages. Pages are ordered by BuildOrder. The load methods add conditions to
 * this instance's lazily built Query and use Top to pick the first, next, second or last page, or
 * the page just before a document break. Deleting a page also deletes its parent input item once
 * that item has no pages left, all inside one database transaction. The navigation properties
 * lazy-load related rows on the same connection and register them for pre-save or post-save, so
 * the key-maintenance overrides can copy foreign keys across in the right order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections.Generic;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.ComponentModel;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CaptureJobSinglePageImageItem : esCaptureJobSinglePageImageItem
	{
        #region Core

        /// <summary>
        /// Reading CaptureJobSinglePageImageItemData here creates the companion data entity and
        /// registers it to be saved after this item. The defaults are then set so a new page starts
        /// with every pipeline flag unset and no QCard.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();

            this.CaptureJobSinglePageImageItemData.AddNew();

            // This goes through the Extension override, so an empty string stays empty and gets no
            // dot prefix.
            this.Extension = "";
            this.QCardCheckComplete = false;
            this.QCardId = null;
            this.ZonalCheckComplete = false;
            this.DirectScanLastPage = false;
            this.OcrComplete = false;
        }

        /// <summary>
        /// Keeps stored extensions in one form: null stays null, whitespace-only becomes empty, and
        /// anything else is trimmed and given a leading dot. For example, " tif " becomes ".tif",
        /// while ".PNG" is kept as is.
        /// </summary>
        public override string Extension
        {
            get
            {
                return base.Extension;
            }
            set
            {
                string temp = value;

                if (temp == null)
                {
                    base.Extension = null;
                    return;
                }

                temp = temp.Trim();

                if (temp.Length < 1)
                {
                    base.Extension = "";
                    return;
                }

                if (!temp.StartsWith(".", StringComparison.InvariantCultureIgnoreCase))
                {
                    temp = "." + temp;
                }

                base.Extension = temp;
            }
        }

        /// <summary>
        /// A deleted row can't be read for its parent link, so changes are rejected first. Then the
        /// parent input item's Id is captured and the row is marked deleted again. After the page
        /// is saved, the parent is deleted too if SinglePageImageItemCount reports no pages left.
        /// Guid.Empty means there is no cascade to run. dbts.Complete is reached only if every step
        /// succeeds, so an exception leaves the whole scope uncommitted.
        /// </summary>
        public override void Save()
        {
            using (DatabaseTransactionScope dbts = new DatabaseTransactionScope())
            {
                // Save this for later
                Guid itemGroupId = Guid.Empty;

                // If marked as deleted...
                if (this.es.RowState == DataRowState.Deleted)
                {
                    // Revert changes so we can load up the UpTo item
                    this.RejectChanges();

                    // Save this for later
                    itemGroupId = this.UpToCaptureJobInputItemByCaptureJobInputItemId.Id.Value;

                    // Mark this for deletion
                    this.MarkAsDeleted();
                }

                // Save
                base.Save();

                // If we marked this up for deletion...
                if (itemGroupId != Guid.Empty)
                {
                    // Also delete up the line
                    CaptureJobInputItem item = new CaptureJobInputItem();
                    // The parent is deleted only when it still exists and has no single-page items
                    // left. Its other pages keep it alive.
                    if (item.LoadByPrimaryKey(itemGroupId) && item.SinglePageImageItemCount() < 1)
                    {
                        // Mark for deletion
                        item.MarkAsDeleted();

                        // Save
                        item.Save();
                    }
                }

                // Completing the scope only here keeps the page deletion and the parent deletion
                // in one unit.
                dbts.Complete();
            }
        }

        #endregion

        #region Load Methods

        /// <summary>
        /// Loads the top/first image item for the capture job.
        /// </summary>
        /// <param name="captureJobId"></param>
        /// <returns>bool: false if no items loaded.</returns>
        public bool LoadTop(Guid captureJobId)
        {
            // The conditions are added to this instance's own Query, which stays in place until
            // QueryReset or Load(query) replaces it.
            this.Query.Where(this.Query.CaptureJobId.Equal(captureJobId));

            // LOAD --> Top/First
            this.Query.OrderBy(this.Query.BuildOrder.Ascending);
            // Ascending BuildOrder with Top 1 gives the earliest-built page of the job.
            this.Query.es.Top = 1;
            return this.Query.Load();
        }

        /// <summary>
        /// Loads next single page image item for checking for a qcard for the capture job.
        /// </summary>
        /// <param name="captureJobId"></param>
        /// <returns>bool: false if no items loaded.</returns>
        public bool LoadNextForQCardDetection(Guid captureJobId)
        {
            // Picks the earliest-built page whose QCard check hasn't been done yet. It returns
            // false once every page is checked.
            this.Query.Where(this.Query.CaptureJobId.Equal(captureJobId),
                             this.Query.QCardCheckComplete.Equal(false));

            this.Query.OrderBy(this.Query.BuildOrder.Ascending);
            this.Query.es.Top = 1;
            return this.Query.Load();
        }

        /// <summary>
        /// Loads next single page image item for checking for a zonal for the capture job.
        /// </summary>
        /// <param name="captureJobId"></param>
        /// <returns>bool: false if no items loaded.</returns>
        public bool LoadNextForZonalDetection(Guid captureJobId)
        {
            // A page qualifies for zonal detection only after its OCR is complete and before its
            // zonal check is done, so OCR must run first.
            this.Query.Where(this.Query.CaptureJobId.Equal(captureJobId),
                             this.Query.ZonalCheckComplete.Equal(false),
                             this.Query.OcrComplete.Equal(true));

            this.Query.OrderBy(this.Query.BuildOrder.Ascending);
            this.Query.es.Top = 1;
            return this.Query.Load();
        }

        /// <summary>
        /// Loads last page of doc relative to this one using 'Last Page' zonals.
        /// </summary>
        /// <param name="captureJobId"></param>
        /// <param name="firstPageZonalsThatRequireNewValue"></param>
        public bool LoadLastPageOfDocUsingZonal(Guid captureJobId,
                                                List<CaptureJobSinglePageImageItemZonal> firstPageZonalsThatRequireNewValue)
        {
            // Build a list of all onto which we found it
            List<CaptureJobSinglePageImageItem> list = new List<CaptureJobSinglePageImageItem>();

            // Look at doc breaks
            CaptureJobSinglePageImageItem result = this.LoadLastPageOfDocUsingDirectScanLastPage(captureJobId);
            // Each of the three strategies may give a candidate page or null, and only non-null
            // results are kept.
            if (result != null)
            {
                list.Add(result);
            }

            // Look at zonals and try to see if we've found the next first doc

            result = this.LoadLastPageOfDocUsingAnyZonal(captureJobId);

            if (result != null)
            {
                list.Add(result);
            }

            // This strategy returns null right away when the list of first-page zonals is null or
            // empty.
            result = this.LoadLastPageOfDocUsingNewValueZonal(captureJobId, firstPageZonalsThatRequireNewValue);

            if (result != null)
            {
                list.Add(result);
            }

            // Sort the possibilites by order...
            list.Sort((CaptureJobSinglePageImageItem x, CaptureJobSinglePageImageItem y) =>
            {
                // Candidates are ranked by ItemOrder. Nullable.Compare sorts a null ItemOrder
                // before any value, so such a candidate would win.
                return Nullable.Compare(x.ItemOrder, y.ItemOrder);
            });

            // If we've got any, return the first !
            if (list.Count > 0)
            {
                // This instance is reloaded from the winning candidate's primary key, replacing
                // whatever it held. For example, candidates with ItemOrder 9 and 4 lead to the
                // page with ItemOrder 4 being loaded.
                return this.LoadByPrimaryKey(list[0].Id.Value);
            }

            // Otherwise...
            return false;
        }

        /// <summary>
        /// Loads the second item with a qcard in the capture job (returns false if none).
        /// </summary>
        /// <param name="captureJobId"></param>
        public bool LoadSecondQCard(Guid captureJobId)
        {
            // Only Ids are selected, with Top 2, so that the second match can then be loaded in
            // full. Exactly two rows are required, so a job with a single QCard page returns
            // false.
            CaptureJobSinglePageImageItemCollection collection = new CaptureJobSinglePageImageItemCollection();

            // Only load the item id
            collection.Query.Select(collection.Query.Id);

            // Where clause
            collection.Query.Where(collection.Query.CaptureJobId.Equal(captureJobId),
                                   collection.Query.QCardId.IsNotNull());

            // Order Clause
            collection.Query.OrderBy(collection.Query.BuildOrder.Ascending);
            collection.Query.es.Top = 2;

            // If we can load...
            if (collection.Query.Load() && collection.Count == 2)
            {
                // Load the second one
                return this.LoadByPrimaryKey(collection[1].Id.Value);
            }
            else
            {
                // Otherwise...
                return false;
            }
        }

        /// <summary>
        /// Loads the second item in the capture job (returns false if none).
        /// </summary>
        /// <param name="captureJobId"></param>
        /// <returns>bool: false if no items loaded.</returns>
        public bool LoadSecondItem(Guid captureJobId)
        {
            // This follows the same two-step pattern as LoadSecondQCard without the QCard
            // condition. A job with fewer than two pages returns false.
            CaptureJobSinglePageImageItemCollection collection = new CaptureJobSinglePageImageItemCollection();

            // Only load the item id
            collection.Query.Select(collection.Query.Id);

            // Where clause
            collection.Query.Where(collection.Query.CaptureJobId.Equal(captureJobId));

            // Order Clause
            collection.Query.OrderBy(collection.Query.BuildOrder.Ascending);
            collection.Query.es.Top = 2;

            // If we can load...
            if (collection.Query.Load() && collection.Count == 2)
            {
                // Load the second one
                return this.LoadByPrimaryKey(collection[1].Id.Value);
            }
            else
            {
                // Otherwise...
                return false;
            }
        }

        /// <summary>
        /// Loads last image item for capture job.
        /// </summary>
        /// <param name="captureJobId"></param>
        /// <returns>bool: false if no items loaded.</returns>
        public bool LoadLast(Guid captureJobId)
        {
            // Descending BuildOrder with Top 1 gives the page built last.
            this.Query.Where(this.Query.CaptureJobId.Equal(captureJobId));

            // LOAD --> Last
            this.Query.OrderBy(this.Query.BuildOrder.Descending);
            this.Query.es.Top = 1;
            return this.Query.Load();
        }

        /// <summary>
        /// Returns the previous QCard before this one, within the same item group
        ///  (e.g., template) that has a 'Create' action.
        /// </summary>
        public QCard GetPreviousCreateQCardWithinItemGroup(Guid captureJobId)
        {
            // The aliases let this page, its input item and its QCard be joined in one query.
            CaptureJobSinglePageImageItemQuery thisQuery =
                new CaptureJobSinglePageImageItemQuery("[cjspi]");

            CaptureJobInputItemQuery cjii = new CaptureJobInputItemQuery("[cjii]");

            QCardQuery qc = new QCardQuery("[qc]");

            thisQuery.Select(thisQuery.QCardId, thisQuery.BuildOrder);
            thisQuery.InnerJoin(cjii).On(thisQuery.CaptureJobInputItemId == cjii.Id);
            thisQuery.InnerJoin(qc).On(thisQuery.QCardId == qc.Id);
            // The matches are narrowed to pages of the same job in the same ItemGroup as this
            // page's parent input item, built before this page, and linked to a QCard whose Action
            // is Create. Reading ItemGroup.Value requires that parent to load and to have an
            // ItemGroup.
            thisQuery.Where(thisQuery.CaptureJobId == captureJobId,
                            cjii.ItemGroup == this.UpToCaptureJobInputItemByCaptureJobInputItemId.ItemGroup.Value,
                            thisQuery.BuildOrder.LessThan(this.BuildOrder),
                            thisQuery.QCardId.IsNotNull(),
                            qc.Action == QCardAction.Create.ToString());
            // Descending order with Top 1 picks the nearest such page before this one.
            thisQuery.OrderBy(thisQuery.BuildOrder.Descending);
            thisQuery.es.Distinct = true;
            thisQuery.es.Top = 1;

            CaptureJobSinglePageImageItem thisItem = new CaptureJobSinglePageImageItem();
            if (thisItem.Load(thisQuery))
            {
                QCard qcard = new QCard();
                // The QCard is loaded separately because the joined query selects only QCardId and
                // BuildOrder into a page entity.
                if (qcard.LoadByPrimaryKey(thisItem.QCardId.Value))
                {
                    return qcard;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the earliest page in build order whose DirectScanLastPage flag is set, or null
        /// if no page is flagged. The page itself is the result, not the page before it.
        /// </summary>
        private CaptureJobSinglePageImageItem LoadLastPageOfDocUsingDirectScanLastPage(Guid captureJobId)
        {
            CaptureJobSinglePageImageItem item = new CaptureJobSinglePageImageItem();

            CaptureJobSinglePageImageItemQuery query = item.Query;

            query.Where(query.CaptureJobId == captureJobId & query.DirectScanLastPage == true);

            query.OrderBy(query.BuildOrder.Ascending);
            query.es.Top = 1;

            if (query.Load())
            {
                return item;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Finds pages that have a zonal on a recognition zone which breaks documents on any value
        /// rather than on a new value. The first such page is passed over and the second is taken
        /// as the start of the next document. The page just before it is returned.
        /// </summary>
        private CaptureJobSinglePageImageItem LoadLastPageOfDocUsingAnyZonal(Guid captureJobId)
        {
            CaptureJobQuery subReqQuery = new CaptureJobQuery("cj");

            DocTypeFieldRecognitionZoneQuery dr = new DocTypeFieldRecognitionZoneQuery("dtfrzq");

            CaptureJobSinglePageImageItemQuery thisQuery = new CaptureJobSinglePageImageItemQuery("cjspi");
            CaptureJobSinglePageImageItemZonalQuery cjc = new CaptureJobSinglePageImageItemZonalQuery("cjspibc");

            thisQuery.Select(thisQuery);
            thisQuery.InnerJoin(subReqQuery).On(thisQuery.CaptureJobId == subReqQuery.Id);
            thisQuery.InnerJoin(cjc).On(thisQuery.Id == cjc.CaptureJobSinglePageImageItemId);
            thisQuery.InnerJoin(dr).On(cjc.DocTypeFieldRecognitionZoneId == dr.Id);
            thisQuery.Where(thisQuery.CaptureJobId == captureJobId &
                            dr.DocBreakOnZonal == true &
                            dr.DocBreakOnZonalNewValue == false);
            thisQuery.OrderBy(thisQuery.BuildOrder.Ascending);
            thisQuery.es.Distinct = true;
            // Distinct with Top 2 yields the first two different flagged pages, since one page can
            // match through several zonals.
            thisQuery.es.Top = 2;

            CaptureJobSinglePageImageItemCollection thisCOllection = new CaptureJobSinglePageImageItemCollection();
            if (thisCOllection.Load(thisQuery) && thisCOllection.Count == 2)
            {
                CaptureJobSinglePageImageItem thisItem = thisCOllection[1];

                CaptureJobSinglePageImageItemCollection coll = new CaptureJobSinglePageImageItemCollection();
                CaptureJobSinglePageImageItemQuery query = coll.Query;

                // This takes up to two pages at or before the second flagged page, newest first,
                // and coll[1] is the page just before it. For example, flagged pages at BuildOrder
                // 1 and 5 give rows 5 and 4, so page 4 is returned. If no page exists before the
                // flagged one, the result is null.
                query.Where(query.CaptureJobId == captureJobId &
                            query.BuildOrder.LessThanOrEqual(thisItem.BuildOrder.Value));
                query.OrderBy(query.BuildOrder.Descending);
                query.es.Top = 2;
                if (query.Load() && coll.Count == 2)
                {
                    return coll[1];
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the earliest page that has, for at least one listed first-page zone, a zonal value
        /// differing from the first page's value. That page is treated as a new document, and the
        /// page before it is returned.
        /// </summary>
        private CaptureJobSinglePageImageItem LoadLastPageOfDocUsingNewValueZonal(Guid captureJobId,
                                                                                  List<CaptureJobSinglePageImageItemZonal> startDocNewValueZonals)
        {
            if (startDocNewValueZonals == null || startDocNewValueZonals.Count < 1)
            {
                return null;
            }

            CaptureJobSinglePageImageItemQuery thisQuery = new CaptureJobSinglePageImageItemQuery("cjspi");
            CaptureJobSinglePageImageItemZonalQuery cjc = new CaptureJobSinglePageImageItemZonalQuery("cjspicb");

            thisQuery.Select(thisQuery);
            thisQuery.InnerJoin(cjc).On(thisQuery.Id == cjc.CaptureJobSinglePageImageItemId);
            thisQuery.Where(thisQuery.CaptureJobId == captureJobId);

            // Must have AT LEAST 1 where ZonalValues do NOT match the start doc
            thisQuery.Where(new esWhereItem(esParenthesis.Open));
            // The default conjunction is switched to Or after the CaptureJobId condition was
            // added, so each zone-and-value pair in the loop is joined by OR inside the
            // parentheses.
            thisQuery.es.DefaultConjunction = esConjunction.Or;
            foreach (CaptureJobSinglePageImageItemZonal item in startDocNewValueZonals)
            {
                // For example, with one listed zonal of zone A and value "X", any page whose zone
                // A zonal value is not "X" matches.
                thisQuery.Where(cjc.DocTypeFieldRecognitionZoneId == item.DocTypeFieldRecognitionZoneId.Value &
                                cjc.ZonalValue != item.ZonalValue);
            }
            thisQuery.Where(new esWhereItem(esParenthesis.Close));

            thisQuery.OrderBy(thisQuery.BuildOrder.Ascending);
            thisQuery.es.Distinct = true;
            thisQuery.es.Top = 1;

            CaptureJobSinglePageImageItem thisItem = new CaptureJobSinglePageImageItem();
            if (thisItem.Load(thisQuery))
            {
                CaptureJobSinglePageImageItem earliest = thisItem;

                CaptureJobSinglePageImageItemCollection coll = new CaptureJobSinglePageImageItemCollection();
                CaptureJobSinglePageImageItemQuery query = coll.Query;

                // As in the any-zonal strategy, this returns the page immediately before the
                // matching page. If the matching page is the first page of the job, the result is
                // null.
                query.Where(query.CaptureJobId == captureJobId &
                            query.BuildOrder.LessThanOrEqual(earliest.BuildOrder.Value));
                query.OrderBy(query.BuildOrder.Descending);
                query.es.Top = 2;
                if (query.Load() && coll.Count == 2)
                {
                    return coll[1];
                }
            }

            return null;
        }

        #endregion

        #region Gets

        /// <summary>
		/// Writes the item data to a file on disk
		/// </summary>
		public void ItemDataToFile(string filePath, bool overwrite)
		{
			// Reading the property lazy-loads the data row for this page first, so the page must
			// already have an Id for any stored data to be found.
			this.CaptureJobSinglePageImageItemData.ItemDataToFile(filePath, overwrite);
		}

        /// <summary>
        /// Writes the item data as CCITT group 4 encoded to a file on disk
        /// </summary>
        public void ItemDataCcittGroup4ToFile(string filePath, bool overwrite)
        {
            // This delegates to the data entity in the same way as ItemDataToFile, but for the
            // CCITT group 4 encoded output.
            this.CaptureJobSinglePageImageItemData.ItemDataCcittGroup4ToFile(filePath, overwrite);
        }
        #endregion

		#region Navigation Properties

		/// <summary>
		/// This field caches the one-to-one data row. It stays null until the property is first
		/// read or after the property is set to null.
		/// </summary>
		private CaptureJobSinglePageImageItemData _CaptureJobSinglePageImageItemData;
        
        [System.Xml.Serialization.XmlIgnore]
		public CaptureJobSinglePageImageItemData CaptureJobSinglePageImageItemData
		{
			// On first read, the data entity is created on this item's connection and registered
			// with SetPostOneSave so it saves after this item. It is filled from the database only
			// if this item already has an Id.
			get
			{
				if(_CaptureJobSinglePageImageItemData == null)
				{
					_CaptureJobSinglePageImageItemData = new CaptureJobSinglePageImageItemData();
					_CaptureJobSinglePageImageItemData.es.Connection.Name = this.es.Connection.Name;
					this.SetPostOneSave("CaptureJobSinglePageImageItemData", _CaptureJobSinglePageImageItemData);
				
					if(this.Id.HasValue)
					{
						_CaptureJobSinglePageImageItemData.Query.Where(_CaptureJobSinglePageImageItemData.Query.CaptureJobSinglePageImageItemId == this.Id);
						_CaptureJobSinglePageImageItemData.Query.Load();
					}
				}

				return _CaptureJobSinglePageImageItemData;
			}
			
			// Only null is accepted. It drops the cached entity and its save registration, so the
			// next read reloads from the database.
			set
			{
				if(value != null) throw new System.Exception("'value' Must be null");

				if(_CaptureJobSinglePageImageItemData != null)
				{
					this.RemovePostOneSave("CaptureJobSinglePageImageItemData");
					_CaptureJobSinglePageImageItemData = null;
					
					this.OnPropertyChanged("CaptureJobSinglePageImageItemData");
				}
			}
		}
		
		/// <summary>
		/// This field caches the child zonal collection for this page.
		/// </summary>
		private CaptureJobSinglePageImageItemZonalCollection _CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId;
        
        [System.Xml.Serialization.XmlIgnore]
		public CaptureJobSinglePageImageItemZonalCollection CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId
		{
			// The collection is registered with SetPostSave so its new rows are saved after this
			// page has an Id. Rows are loaded, and the key is recorded in fks, only when this page
			// already has an Id.
			get
			{
				if(_CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId == null)
				{
					_CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId = new CaptureJobSinglePageImageItemZonalCollection();
					_CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId", _CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId);
				
					if(this.Id.HasValue)
					{
						_CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId.Query.Where(_CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId.Query.CaptureJobSinglePageImageItemId == this.Id);
						_CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId.Query.Load();

						// Auto-hook-up Foreign Keys
						_CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId.fks.Add(CaptureJobSinglePageImageItemZonalMetadata.ColumnNames.CaptureJobSinglePageImageItemId, this.Id);
					}
				}

				return _CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId;
			}
			
			// Only null is accepted. It drops the cached collection and its save registration so
			// it will be rebuilt on next access.
			set
			{
				if(value != null) throw new System.Exception("'value' Must be null");

				if(_CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId != null)
				{
					this.RemovePostSave("CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId");
					_CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId = null;
					
					this.OnPropertyChanged("CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId");
				}
			}
		}

        [System.Xml.Serialization.XmlIgnore]
		public CaptureJob UpToCaptureJobByCaptureJobId
		{
			// The parent capture job is loaded lazily when CaptureJobId is set, and registered
			// with SetPreSave so it saves before this page.
			get
			{
				if(_UpToCaptureJobByCaptureJobId == null &&
					CaptureJobId != null)
				{
					_UpToCaptureJobByCaptureJobId = new CaptureJob();
					_UpToCaptureJobByCaptureJobId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToCaptureJobByCaptureJobId", _UpToCaptureJobByCaptureJobId);
					_UpToCaptureJobByCaptureJobId.Query.Where(_UpToCaptureJobByCaptureJobId.Query.Id == this.CaptureJobId);
					_UpToCaptureJobByCaptureJobId.Query.Load();
				}

				return _UpToCaptureJobByCaptureJobId;
			}
			
			// Assigning a job copies its Id into CaptureJobId and registers it for pre-save.
			// Assigning null clears both. OnPropertyChanged is raised only when a different
			// instance is set.
			set
			{
				this.RemovePreSave("UpToCaptureJobByCaptureJobId");
				
				bool changed = _UpToCaptureJobByCaptureJobId != value;

				if(value == null)
				{
					this.CaptureJobId = null;
					this._UpToCaptureJobByCaptureJobId = null;
				}
				else
				{
					this.CaptureJobId = value.Id;
					this._UpToCaptureJobByCaptureJobId = value;
					this.SetPreSave("UpToCaptureJobByCaptureJobId", _UpToCaptureJobByCaptureJobId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToCaptureJobByCaptureJobId");
				}
			}
		}

        [System.Xml.Serialization.XmlIgnore]
		public CaptureJobInputItem UpToCaptureJobInputItemByCaptureJobInputItemId
		{
			// The parent input item is loaded lazily from CaptureJobInputItemId. Save and
			// GetPreviousCreateQCardWithinItemGroup read it to find the page's parent and its
			// ItemGroup.
			get
			{
				if(_UpToCaptureJobInputItemByCaptureJobInputItemId == null &&
					CaptureJobInputItemId != null)
				{
					_UpToCaptureJobInputItemByCaptureJobInputItemId = new CaptureJobInputItem();
					_UpToCaptureJobInputItemByCaptureJobInputItemId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToCaptureJobInputItemByCaptureJobInputItemId", _UpToCaptureJobInputItemByCaptureJobInputItemId);
					_UpToCaptureJobInputItemByCaptureJobInputItemId.Query.Where(_UpToCaptureJobInputItemByCaptureJobInputItemId.Query.Id == this.CaptureJobInputItemId);
					_UpToCaptureJobInputItemByCaptureJobInputItemId.Query.Load();
				}

				return _UpToCaptureJobInputItemByCaptureJobInputItemId;
			}
			
			// This works like the capture job setter: the foreign key follows the assigned value,
			// and the pre-save registration is rebuilt each time.
			set
			{
				this.RemovePreSave("UpToCaptureJobInputItemByCaptureJobInputItemId");
				
				bool changed = _UpToCaptureJobInputItemByCaptureJobInputItemId != value;

				if(value == null)
				{
					this.CaptureJobInputItemId = null;
					this._UpToCaptureJobInputItemByCaptureJobInputItemId = null;
				}
				else
				{
					this.CaptureJobInputItemId = value.Id;
					this._UpToCaptureJobInputItemByCaptureJobInputItemId = value;
					this.SetPreSave("UpToCaptureJobInputItemByCaptureJobInputItemId", _UpToCaptureJobInputItemByCaptureJobInputItemId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToCaptureJobInputItemByCaptureJobInputItemId");
				}
			}
		}

        [System.Xml.Serialization.XmlIgnore]
		public QCard UpToQCardByQCardId
		{
			// The linked QCard is loaded lazily only when QCardId is set, so a page with no QCard
			// returns null.
			get
			{
				if(_UpToQCardByQCardId == null &&
					QCardId != null)
				{
					_UpToQCardByQCardId = new QCard();
					_UpToQCardByQCardId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToQCardByQCardId", _UpToQCardByQCardId);
					_UpToQCardByQCardId.Query.Where(_UpToQCardByQCardId.Query.Id == this.QCardId);
					_UpToQCardByQCardId.Query.Load();
				}

				return _UpToQCardByQCardId;
			}
			
			// Setting null clears QCardId. Setting a QCard copies its Id, which may still be empty
			// if that QCard hasn't been saved yet. ApplyPreSaveKeys copies it again at save time.
			set
			{
				this.RemovePreSave("UpToQCardByQCardId");
				
				bool changed = _UpToQCardByQCardId != value;

				if(value == null)
				{
					this.QCardId = null;
					this._UpToQCardByQCardId = null;
				}
				else
				{
					this.QCardId = value.Id;
					this._UpToQCardByQCardId = value;
					this.SetPreSave("UpToQCardByQCardId", _UpToQCardByQCardId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToQCardByQCardId");
				}
			}
		}
		
		#endregion
		
		/// <summary>
		/// Exposes the zonal collection as this entity's only child property, described with a
		/// sample CaptureJobSinglePageImageItemZonal for its columns.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
				
			props.Add(new esPropertyDescriptor(this, "CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId", typeof(CaptureJobSinglePageImageItemZonalCollection), new CaptureJobSinglePageImageItemZonal()));
			
			return props;
		}

		#region Foreign Key Maintenance
		
		/// <summary>
		/// Parents registered for pre-save are saved first and may only then have Ids, so their Ids
		/// are copied into the foreign key columns just before this row is saved. Deleted rows are
		/// skipped.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToCaptureJobByCaptureJobId != null)
			{
				this.CaptureJobId = this._UpToCaptureJobByCaptureJobId.Id;
			}
			if(!this.es.IsDeleted && this._UpToCaptureJobInputItemByCaptureJobInputItemId != null)
			{
				this.CaptureJobInputItemId = this._UpToCaptureJobInputItemByCaptureJobInputItemId.Id;
			}
			if(!this.es.IsDeleted && this._UpToQCardByQCardId != null)
			{
				this.QCardId = this._UpToQCardByQCardId.Id;
			}
		}
		
		/// <summary>
		/// After this page is saved and has an Id, only the newly added zonals get it as their
		/// foreign key. Existing zonals keep their value.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			if(this._CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId != null)
			{
				foreach(CaptureJobSinglePageImageItemZonal obj in this._CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId)
				{
					if(obj.es.IsAdded)
					{
						obj.CaptureJobSinglePageImageItemId = this.Id;
					}
				}
			}

		}
		
		/// <summary>
		/// This sets the key on the data row only when it is new, so it can be inserted after this
		/// page.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
			if(this._CaptureJobSinglePageImageItemData != null && this._CaptureJobSinglePageImageItemData.es.IsAdded)
			{
				this._CaptureJobSinglePageImageItemData.CaptureJobSinglePageImageItemId = this.Id;
			}
		}
		#endregion
		
		public CaptureJobSinglePageImageItem() : base()
        {
        }
        
		public CaptureJobSinglePageImageItem(DataRow row) : base(row) { }
        
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return CaptureJobSinglePageImageItemMetadata.Meta(); }
		}
		
		/// <summary>
		/// The query is created once and initialised against this entity, and later calls return
		/// the same instance.
		/// </summary>
		override protected esCaptureJobSinglePageImageItemQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new CaptureJobSinglePageImageItemQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		[Browsable(false)]
		public CaptureJobSinglePageImageItemQuery Query
		{
			get { return this.GetDynamicQuery() as CaptureJobSinglePageImageItemQuery; }
		}
		
		/// <summary>
		/// Discards the accumulated query so the next Query access starts with no conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		
		/// <summary>
		/// Replaces this instance's query with the caller's, binds it to this entity, and loads
		/// through it.
		/// </summary>
		public bool Load(CaptureJobSinglePageImageItemQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
		
		private CaptureJobSinglePageImageItemQuery query;
	}
}
