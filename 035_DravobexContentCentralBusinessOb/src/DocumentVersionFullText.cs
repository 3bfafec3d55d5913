/*
 * Entity for a full-text row keyed by a document version id, built on the
 * esDocumentVersionFullText base. It lazily loads the one DocumentVersionFile that has the same
 * DocumentVersionId. It registers that file with the base as a pre-save object under the name
 * UpToDocumentVersionFile. Query, GetDynamicQuery, QueryReset and Load all share the private query
 * field, which is created on first use. QueryReset clears it, so the next access builds a fresh
 * query. AddNew fills a new row with non-null defaults.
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
    public class DocumentVersionFullText : esDocumentVersionFullText
    {
        #region UpToDocumentVersionFile - Zero To One
        /// <summary>
        /// Cached related file. It is null until the first read with a DocumentVersionId, or after
        /// the setter is given null.
        /// </summary>
        private DocumentVersionFile _UpToDocumentVersionFile;

        [XmlIgnoreAttribute]
        public DocumentVersionFile UpToDocumentVersionFile
        {
            get
            {
                // The lookup runs only once. Later reads return the cached object even if
                // DocumentVersionId has changed since.
                if(this._UpToDocumentVersionFile is null)
                {
                    // Without a DocumentVersionId the getter returns null and runs no query.
                    if((this.DocumentVersionId.HasValue))
                    {
                        this._UpToDocumentVersionFile = new DocumentVersionFile();
                        // Uses this entity's named connection, so the lookup reads from the same
                        // database.
                        this._UpToDocumentVersionFile.es.Connection.Name = this.es.Connection.Name;
                        // Registered before the query runs. If no row matches, the getter still
                        // returns this new, unloaded object rather than null.
                        base.SetPreSave("UpToDocumentVersionFile", this._UpToDocumentVersionFile);
                        this._UpToDocumentVersionFile.Query.Where(this._UpToDocumentVersionFile.Query.DocumentVersionId == this.DocumentVersionId);
                        this._UpToDocumentVersionFile.Query.Load();
                    }
                }
                
                return this._UpToDocumentVersionFile;
            }
            
            set
            {
                // Drops any earlier registration first, so only one pre-save entry exists under
                // this name.
                base.RemovePreSave("UpToDocumentVersionFile");
                
                // Clearing the cache means the next get queries the database again, provided
                // DocumentVersionId has a value.
                if(value is null)
                {
                    this._UpToDocumentVersionFile = null;
                }
                else
                {
                    this._UpToDocumentVersionFile = value;
                    base.SetPreSave("UpToDocumentVersionFile", this._UpToDocumentVersionFile);
                }
                
                // Raised both when clearing and when assigning.
                this.OnPropertyChanged("UpToDocumentVersionFile");
            }
        }
        #endregion

        /// <summary>
        /// No child collections are exposed, so the list is always empty.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
        	List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
        	
            return props;
        }
        
        /// <summary>
        /// Left empty: no keys are copied to or from related objects around a save.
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

        #region Overrides
        
        public override void AddNew()
        {
            base.AddNew();
            
            // The key starts as Guid.Empty and is not generated here, unlike DragDrop.AddNew.
            // FullText starts as an empty string rather than null.
            this.DocumentVersionId = Guid.Empty;
            this.FullText = @"";
        }
        #endregion

        #region Constructors

        public DocumentVersionFullText() : base()
        {
        }

        public DocumentVersionFullText(DataRow row) : base(row)
        {
        }

        #endregion

        #region Schema and Query Accessor

        protected override IMetadata Meta
        {
            get
            {
                return DocumentVersionFullTextMetadata.Meta();
            }
        }

        protected override esDocumentVersionFullTextQuery GetDynamicQuery()
        {
            // Built once and reused on later calls until QueryReset sets it back to null.
            if (this.query is null)
            {
                this.query = new DocumentVersionFullTextQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        [Browsable(false)]
        public DocumentVersionFullTextQuery Query
        {
            get
            {
                if (this.query is null)
                {
                    this.query = new DocumentVersionFullTextQuery();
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
        /// Adopts the caller's query as the cached one and initialises it for this entity. It then
        /// returns the result of running it. Later reads of Query return this same object.
        /// </summary>
        public bool Load(DocumentVersionFullTextQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion

        /// <summary>
        /// Shared by GetDynamicQuery, Query, QueryReset and Load.
        /// </summary>
        private DocumentVersionFullTextQuery query;
    }
}
