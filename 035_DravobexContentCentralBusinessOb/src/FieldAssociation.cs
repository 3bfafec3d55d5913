/*
 * Entity linking a context hash to a target field within a document type, with hit and override
 * counters. Confidence derives a ratio from the two counters. LoadByContextHashAndTarget loads the
 * row that matches one context hash, target field name and doc type. There are no related objects,
 * so the hierarchical list and key hooks are empty. The query is cached in one private field that
 * Query, GetDynamicQuery, QueryReset and Load share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class FieldAssociation : esFieldAssociation
    {

        #region Confidence
        /// <summary>
        /// Confidence is a computed property equal to hit / (hit + override)
        /// </summary>
        public float Confidence
        {
            get
            {
                // Null counters count as 0. Example: HitCount 3 and OverrideCount 1 give 3 / 4 =
                // 0.75.
                var numerator = this.HitCount ?? 0;
                var denominator = numerator + (this.OverrideCount ?? 0);
                
                // When both counters are null or zero the denominator is 0, and Confidence returns
                // 0 instead of dividing.
                if(denominator != 0)
                {
                    // The float cast keeps the fraction, so 3 / 4 yields 0.75 rather than a
                    // whole-number result.
                    return (float)numerator / denominator;
                }
                return 0;
            }
        }

        #endregion

        #region LoadBy methods

        public bool LoadByContextHashAndTarget(string contextHash, string targetFieldName, Guid docTypeId)
        {
            // Adds three conditions to the cached Query; a row must match all of them.
            var q = Query;
            q.Where(q.ContextHash == contextHash);
            q.Where(q.TargetFieldName == targetFieldName);
            q.Where(q.DocTypeId == docTypeId);

            // Returns the result of Load.
            return q.Load();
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

        public FieldAssociation() : base()
        {
        }

        public FieldAssociation(DataRow row) : base(row)
        {
        }

        #endregion

        #region Schema and Query Accessor

        protected override IMetadata Meta
        {
            get
            {
                return FieldAssociationMetadata.Meta();
            }
        }

        protected override esFieldAssociationQuery GetDynamicQuery()
        {
            if (this.query is null)
            {
                this.query = new FieldAssociationQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        [Browsable(false)]
        public FieldAssociationQuery Query
        {
            get
            {
                if (this.query is null)
                {
                    this.query = new FieldAssociationQuery();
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
        public bool Load(FieldAssociationQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion

        /// <summary>
        /// Shared by GetDynamicQuery, Query, QueryReset and Load.
        /// </summary>
        private FieldAssociationQuery query;
    }
}
