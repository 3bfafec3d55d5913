/*
 * Entity for nonce rows. AddNew stamps each new row with a fresh GUID string, and LoadByNonce
 * finds a row by that string. Every Save also purges, through the collection class, all nonce rows
 * created more than five minutes earlier. One lazily created query object is shared by Query,
 * GetDynamicQuery and Load, so conditions added through one are seen by the others until
 * QueryReset clears it.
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
    public class ContentDirectorAuthenticationNonce : esContentDirectorAuthenticationNonce
    {
        private ContentDirectorAuthenticationNonceQuery query;

        public override void AddNew()
        {
            base.AddNew();
            // Set after base.AddNew so the value lands on the newly created row; Guid.NewGuid
            // gives each row its own value.
            Nonce = Guid.NewGuid().ToString();
        }

        public override void Save()
        {
            base.Save();

            // Remove nonces older than the validity window
            DateTime window = DateTime.UtcNow.Subtract(TimeSpan.FromMinutes(5));
            ContentDirectorAuthenticationNonceCollection.DeleteOlderThan(window);
        }

        /// <summary>
        /// Load by the nonce string.
        /// </summary>
        public bool LoadByNonce(string nonce)
        {
            var q = this.Query;
            // Where adds to the cached query, so call QueryReset first when reusing this instance
            // to look up a different nonce.
            q.Where(q.Nonce == nonce);
            return q.Load();
        }

        /// <summary>
        /// No child collections are exposed, so the list is empty.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;
        }

        /// <summary>
        /// No parent references exist, so there are no foreign keys to copy before saving.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

        public ContentDirectorAuthenticationNonce()
            : base()
        {
        }

        public ContentDirectorAuthenticationNonce(DataRow row)
            : base(row)
        {
        }

        protected override IMetadata Meta
        {
            get
            {
                return ContentDirectorAuthenticationNonceMetadata.Meta();
            }
        }

        protected override esContentDirectorAuthenticationNonceQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new ContentDirectorAuthenticationNonceQuery();
                this.InitQuery(this.query);
            }
            return this.query;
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

        /// <summary>
        /// Replaces the cached query with the caller's and binds it to this entity through
        /// InitQuery before loading.
        /// </summary>
        public bool Load(ContentDirectorAuthenticationNonceQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
    }
}
