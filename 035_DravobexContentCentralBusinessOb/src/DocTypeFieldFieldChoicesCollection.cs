/*
 * Typed collection of choice-list entities. It plugs into the base collection by supplying
 * metadata, a lazily built query, and factories that make one DocTypeFieldFieldChoices per loaded
 * DataRow or per AddNew. Members are exposed as IEnumerable of that type and through an implicit
 * conversion to List. Query caching works as in the entity: one shared query, replaceable through
 * Load and dropped by QueryReset.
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
    [XmlType("DocTypeFieldFieldChoicesCollection")]
    public class DocTypeFieldFieldChoicesCollection : esDocTypeFieldFieldChoicesCollection, IEnumerable<DocTypeFieldFieldChoices>
    {
        public DocTypeFieldFieldChoicesCollection() { /*nop*/ }
        /// <summary>
        /// Copies each member into a new list; adding to or removing from that list leaves the
        /// collection's membership unchanged.
        /// </summary>
        public static implicit operator List<DocTypeFieldFieldChoices>(DocTypeFieldFieldChoicesCollection coll) {
            List<DocTypeFieldFieldChoices> list = new List<DocTypeFieldFieldChoices>();

            foreach (DocTypeFieldFieldChoices emp in coll)
                list.Add(emp);

            return list;
        }

        #region Query Logic
        protected override IMetadata Meta { get => DocTypeFieldFieldChoicesMetadata.Meta(); }

        protected override esDynamicQuery GetDynamicQuery()
        {
            // Built and initialised once, then shared with the Query property.
            if (query is null) {
                query = new DocTypeFieldFieldChoicesQuery();
                InitQuery(query);
            }

            return query;
        }

        /// <summary>
        /// Called for each loaded row to wrap it in the typed entity.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row) {
            return new DocTypeFieldFieldChoices(row);
        }

        /// <summary>
        /// Used when a new member is added, so AddNew below receives this type.
        /// </summary>
        protected override esEntity CreateEntity() {
            return new DocTypeFieldFieldChoices();
        }
        #endregion

        #region Query Logic
        private DocTypeFieldFieldChoicesQuery query;

        [Browsable(false)]
        public DocTypeFieldFieldChoicesQuery Query
        {
            get
            {
                if (query is null) {
                    query = new DocTypeFieldFieldChoicesQuery();
                    InitQuery(query);
                }

                return query;
            }
        }

        /// <summary>
        /// The next access to Query starts a new query.
        /// </summary>
        public void QueryReset() {
            query = null;
        }

        /// <summary>
        /// Swaps in the caller's query, initialises it and loads through it, returning the Load
        /// result.
        /// </summary>
        public bool Load(DocTypeFieldFieldChoicesQuery query) {
            this.query = query;
            InitQuery(this.query);
            return Query.Load();
        }
        #endregion

        #region IEnumerable<DocTypeFieldFieldChoices> Members

        /// <summary>
        /// Hides the base AddNew so callers get the typed entity made by CreateEntity.
        /// </summary>
        public new DocTypeFieldFieldChoices AddNew() {
            DocTypeFieldFieldChoices entity = base.AddNewEntity() as DocTypeFieldFieldChoices;

            return entity;
        }

        /// <summary>
        /// The key searched is a DocTypeFieldId; the cast yields null when the base finds nothing.
        /// </summary>
        public DocTypeFieldFieldChoices FindByPrimaryKey(Guid docTypeFieldId) {
            return base.FindByPrimaryKey(docTypeFieldId) as DocTypeFieldFieldChoices;
        }

        /// <summary>
        /// Walks the non-generic enumerator and casts each item, so foreach over the generic
        /// interface sees typed entities.
        /// </summary>
        IEnumerator<DocTypeFieldFieldChoices> IEnumerable<DocTypeFieldFieldChoices>.GetEnumerator() {
            IEnumerable enumer = (IEnumerable)this;

            foreach (DocTypeFieldFieldChoices entity in enumer)
                yield return entity;
        }
        #endregion
    }
}
