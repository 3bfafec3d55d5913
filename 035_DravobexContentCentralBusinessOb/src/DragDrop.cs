/*
 * Entity for a drag-and-drop record with a Guid key, an upload query string and a UTC creation
 * time. AddNew fills those three fields. DragDropCollection.DeleteOlderThan later compares the
 * creation time with a cutoff. It has no related objects, so the hierarchical list and key hooks
 * are empty. The query is created lazily and cached in one field that Query, GetDynamicQuery,
 * QueryReset and Load share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.Loader;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class DragDrop : esDragDrop
    {

        #region Overrides
        
        public override void AddNew()
        {
            base.AddNew();
            
            // The key is generated on the client, so each new row has a unique id before it is
            // saved.
            this.Id = Guid.NewGuid();
            // Empty string rather than null, so readers need no null check on a fresh row.
            this.UploadQueryString = @"";
            // Kept in UTC, the same basis as the dtUtc cutoff of DeleteOlderThan.
            this.CreatedUtc = DateTime.UtcNow;
        }
        #endregion

        /// <summary>
        /// No child collections, so the list is always empty.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

            return props;
        }

        protected override void ApplyPreSaveKeys()
        {
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

        #region Constructors

        public DragDrop() : base()
        {
        }

        public DragDrop(DataRow row) : base(row)
        {
        }

        #endregion

        #region Schema and Query Accessor

        protected override IMetadata Meta
        {
            get
            {
                return DragDropMetadata.Meta();
            }
        }

        protected override esDragDropQuery GetDynamicQuery()
        {
            if (this.query is null)
            {
                this.query = new DragDropQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        [Browsable(false)]
        public DragDropQuery Query
        {
            get
            {
                if (this.query is null)
                {
                    this.query = new DragDropQuery();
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
        /// Makes the caller's query the cached one, initialises it, and returns the result of
        /// running it.
        /// </summary>
        public bool Load(DragDropQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion

        /// <summary>
        /// Shared by GetDynamicQuery, Query, QueryReset and Load.
        /// </summary>
        private DragDropQuery query;
    }
}
