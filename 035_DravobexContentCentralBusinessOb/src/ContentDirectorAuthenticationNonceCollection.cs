/*
 * Collection of nonce entities whose static DeleteOlderThan removes expired rows with one
 * parameterised DELETE; the nonce entity calls it on every save. The rest connects the collection
 * to EntitySpaces: metadata, a lazily created query shared by GetDynamicQuery, Query and Load,
 * entity factories used when rows are filled in, and typed wrappers for adding, finding and
 * enumerating nonces.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [System.Xml.Serialization.XmlType("ContentDirectorAuthenticationNonceCollection")]
    public class ContentDirectorAuthenticationNonceCollection : esContentDirectorAuthenticationNonceCollection, IEnumerable<ContentDirectorAuthenticationNonce>
    {
        private ContentDirectorAuthenticationNonceQuery query;

        /// <summary>
        /// Drops every nonce row created earlier than the supplied UTC
        /// timestamp. Called from ContentDirectorAuthenticationNonce.Save().
        /// </summary>
        public static int DeleteOlderThan(DateTime dtUtc)
        {
            // The collection is created only to read its table source and to run the command;
            // nothing is loaded into it.
            var coll = new ContentDirectorAuthenticationNonceCollection();
            // Table and column names are formatted into the text, while the cutoff goes in as the
            // @dt parameter. The comparison is strict, so a row created exactly at the cutoff is
            // kept.
            string cmd = string.Format(
                "DELETE FROM [{0}] WHERE ([{1}] < @dt)",
                coll.es.Source,
                "CreatedUtc");
            esParameters parms = new esParameters();
            parms.Add("dt", dtUtc);
            // Returns the number of rows the DELETE removed, zero when none had expired.
            return coll.ExecuteNonQuery(esQueryType.Text, cmd, parms);
        }

        /// <summary>
        /// Copies the entity references into a new list; an empty collection yields an empty list.
        /// </summary>
        public static implicit operator List<ContentDirectorAuthenticationNonce>(ContentDirectorAuthenticationNonceCollection coll)
        {
            List<ContentDirectorAuthenticationNonce> list = new List<ContentDirectorAuthenticationNonce>();

            foreach (ContentDirectorAuthenticationNonce emp in coll)
            {
                list.Add(emp);
            }
            return list;
        }

        protected override IMetadata Meta
        {
            get
            {
                return ContentDirectorAuthenticationNonceMetadata.Meta();
            }
        }

        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new ContentDirectorAuthenticationNonceQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Called for each DataRow when the collection is filled, so every element is a nonce
        /// entity.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new ContentDirectorAuthenticationNonce(row);
        }

        protected override esEntity CreateEntity()
        {
            return new ContentDirectorAuthenticationNonce();
        }

        [Browsable(false)]
        public ContentDirectorAuthenticationNonceQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new ContentDirectorAuthenticationNonceQuery();
                    this.InitQuery(query);
                }

                return this.query;
            }
        }

        public void QueryReset()
        {
            this.query = null;
        }

        public bool Load(ContentDirectorAuthenticationNonceQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        public ContentDirectorAuthenticationNonce AddNew()
        {
            ContentDirectorAuthenticationNonce entity = base.AddNewEntity() as ContentDirectorAuthenticationNonce;

            return entity;
        }

        /// <summary>
        /// The as cast yields null if the base lookup returns nothing or another type.
        /// </summary>
        public ContentDirectorAuthenticationNonce FindByPrimaryKey(System.Guid id)
        {
            return base.FindByPrimaryKey(id) as ContentDirectorAuthenticationNonce;
        }

        /// <summary>
        /// Wraps the non-generic enumerator and casts each item, so foreach over the typed
        /// interface yields nonce entities.
        /// </summary>
        IEnumerator<ContentDirectorAuthenticationNonce> IEnumerable<ContentDirectorAuthenticationNonce>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
            System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

            while (iterator.MoveNext())
            {
                yield return iterator.Current as ContentDirectorAuthenticationNonce;
            }
        }
    }
}
