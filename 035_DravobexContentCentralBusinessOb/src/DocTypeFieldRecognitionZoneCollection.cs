/*
 * Collection of recognition zones with ready-made loaders. They filter by document type or doc
 * type field, optionally by enabled state, recognition type or document-break flag, and always
 * sort by ItemOrder ascending. Each loader adds conditions to the collection's cached Query, loads
 * it and returns the Load result. Two static helpers count the zones of a document type through a
 * throwaway entity's query without loading rows. The rest wires the base collection to the typed
 * entities and query.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [XmlType("DocTypeFieldRecognitionZoneCollection")]
    public class DocTypeFieldRecognitionZoneCollection : esDocTypeFieldRecognitionZoneCollection, IEnumerable<DocTypeFieldRecognitionZone>
    {
        #region Methods

        /// <summary>
        /// Passing null for enabled accepts zones in either state, and true or false adds an
        /// Enabled filter; for example, LoadZonesByDocType(id, true) loads only the enabled zones
        /// of that type, in ItemOrder order.
        /// </summary>
        public bool LoadZonesByDocType(Guid docTypeId, bool? enabled = null) {
            // Conditions are added to the cached Query, the same object that Load(query) and
            // QueryReset replace.
            Query.Where(Query.DocTypeId.Equal(docTypeId));
            if (enabled.HasValue) Query.Where(Query.Enabled.Equal(enabled.Value));
            Query.OrderBy(Query.ItemOrder.Ascending);
            return Query.Load();
        }

        /// <summary>
        /// Loads every zone for one doc type field, whatever its enabled state or recognition type.
        /// </summary>
        public bool LoadZonesByDocTypeField(Guid docTypeFieldId) {
            Query.Where(Query.DocTypeFieldId.Equal(docTypeFieldId));
            Query.OrderBy(Query.ItemOrder.Ascending);
            return Query.Load();
        }

        /// <summary>
        /// Both conditions are joined with &amp; into one Where; RecognitionType is matched against
        /// the Ocr name as written by RecognitionTypeEnum.
        /// </summary>
        public bool LoadOcrZonesByDocType(Guid docTypeId) {
            Query.Where(
                Query.DocTypeId.Equal(docTypeId) &
                Query.RecognitionType.Equal(ZonalRecognitionType.Ocr.ToString()));
            
            Query.OrderBy(Query.ItemOrder.Ascending);
            return Query.Load();
        }

        /// <summary>
        /// Same filter as LoadOcrZonesByDocType, keyed by the doc type field instead of the
        /// document type.
        /// </summary>
        public bool LoadOcrZonesByDocTypeField(Guid docTypeFieldId) {
            Query.Where(
                Query.DocTypeFieldId.Equal(docTypeFieldId) &
                Query.RecognitionType.Equal(ZonalRecognitionType.Ocr.ToString()));

            Query.OrderBy(Query.ItemOrder.Ascending);
            return Query.Load();
        }

        /// <summary>
        /// Each nullable flag adds a filter only when it has a value; with both null this loads
        /// every zone of the document type.
        /// </summary>
        public bool LoadZonalsByDocType(Guid docTypeId, bool? enabled, bool? docBreakOnZonal) {
            DocTypeFieldRecognitionZoneQuery q = Query;
            q.Where(q.DocTypeId == docTypeId);
            if (enabled.HasValue) q.Where(q.Enabled == enabled.Value);
            if (docBreakOnZonal.HasValue) q.Where(q.DocBreakOnZonal == docBreakOnZonal.Value);
            q.OrderBy(q.ItemOrder.Ascending);
            return q.Load();
        }

        /// <summary>
        /// Creates a throwaway entity only to get an initialised query; CountAll makes the query a
        /// count, which ExecuteScalar returns and the code casts to int.
        /// </summary>
        public static int GetCount(Guid docTypeId) {
            DocTypeFieldRecognitionZone zone = new DocTypeFieldRecognitionZone();
            DocTypeFieldRecognitionZoneQuery q = zone.Query;
            q.Where(q.DocTypeId.Equal(docTypeId));
            q.es.CountAll = true;
            return (int)q.ExecuteScalar();
        }

        /// <summary>
        /// Same as GetCount plus an Enabled = true filter, so for the same id the result never
        /// exceeds GetCount.
        /// </summary>
        public static int GetEnabledCount(Guid docTypeId) {
            DocTypeFieldRecognitionZone zone = new DocTypeFieldRecognitionZone();
            DocTypeFieldRecognitionZoneQuery q = zone.Query;
            q.Where(q.DocTypeId.Equal(docTypeId));
            q.Where(q.Enabled.Equal(true));
            q.es.CountAll = true;
            return (int)q.ExecuteScalar();
        }

        #endregion

        public DocTypeFieldRecognitionZoneCollection() { /*nop*/ }
        /// <summary>
        /// Copies each member into a new list; changes to the list do not change the collection's
        /// membership.
        /// </summary>
        public static implicit operator List<DocTypeFieldRecognitionZone>(DocTypeFieldRecognitionZoneCollection coll) {
            List<DocTypeFieldRecognitionZone> list = new List<DocTypeFieldRecognitionZone>();

            foreach (DocTypeFieldRecognitionZone emp in coll)
                list.Add(emp);

            return list;
        }

        #region Query Logic
        protected override IMetadata Meta { get => DocTypeFieldRecognitionZoneMetadata.Meta(); }

        protected override esDynamicQuery GetDynamicQuery()
        {
            // Built and initialised once, then shared with the Query property.
            if (query is null) {
                query = new DocTypeFieldRecognitionZoneQuery();
                InitQuery(query);
            }

            return query;
        }

        /// <summary>
        /// Called for each loaded row to wrap it in the typed entity.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row) {
            return new DocTypeFieldRecognitionZone(row);
        }

        protected override esEntity CreateEntity() {
            return new DocTypeFieldRecognitionZone();
        }
        #endregion

        #region Query Logic
        private DocTypeFieldRecognitionZoneQuery query;

        [Browsable(false)]
        public DocTypeFieldRecognitionZoneQuery Query
        {
            get
            {
                if (query is null) {
                    query = new DocTypeFieldRecognitionZoneQuery();
                    InitQuery(query);
                }

                return query;
            }
        }

        /// <summary>
        /// The next access to Query starts a new query, without the conditions the loaders added.
        /// </summary>
        public void QueryReset() {
            query = null;
        }

        /// <summary>
        /// Swaps in the caller's query, initialises it and loads through it.
        /// </summary>
        public bool Load(DocTypeFieldRecognitionZoneQuery query) {
            this.query = query;
            InitQuery(this.query);
            return Query.Load();
        }
        #endregion

        #region IEnumerable<DocTypeFieldRecognitionZone> Members

        /// <summary>
        /// Hides the base AddNew so callers get the typed entity made by CreateEntity.
        /// </summary>
        public new DocTypeFieldRecognitionZone AddNew() {
            DocTypeFieldRecognitionZone entity = base.AddNewEntity() as DocTypeFieldRecognitionZone;

            return entity;
        }

        /// <summary>
        /// The cast yields null when the base finds no zone with that Id.
        /// </summary>
        public DocTypeFieldRecognitionZone FindByPrimaryKey(Guid id) {
            return base.FindByPrimaryKey(id) as DocTypeFieldRecognitionZone;
        }

        /// <summary>
        /// Walks the non-generic enumerator and casts each item, so foreach over the generic
        /// interface sees typed zones.
        /// </summary>
        IEnumerator<DocTypeFieldRecognitionZone> IEnumerable<DocTypeFieldRecognitionZone>.GetEnumerator() {
            IEnumerable enumer = (IEnumerable)this;

            foreach (DocTypeFieldRecognitionZone entity in enumer)
                yield return entity;
        }
        #endregion
    }
}
