/*
 * Works out where a document version's thumbnail image is stored on disk and records that path on
 * this entity, and lazily loads the DocumentVersionFile row the thumbnail belongs to. The
 * two-argument ConstructAndSaveThumbnailPath gets the document path from the parent version and
 * passes it to the three-argument overload. That overload walks from the file to the version,
 * document, doc type and catalog to choose a folder, creates the folder, sets ThumbnailPath and
 * saves. The Query property, GetDynamicQuery, QueryReset and Load all read or replace one cached
 * query field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class DocumentVersionThumbnail : esDocumentVersionThumbnail
    {
        /// <summary>
        /// Determines if a folder path is set. If not, sets an id based path.
        /// </summary>
        public string ConstructAndSaveThumbnailPath(string docPath, string thumbnailExtension, bool overwriteExisting)
        {
            // DocumentVersionId must be set. UpToDocumentVersionFile returns null when it is
            // unset, and the rest of this navigation chain cannot continue.
            Document doc = this.UpToDocumentVersionFile.UpToDocumentVersion.UpToDocumentByDocumentId;
            XmlKeyedSection.SystemFolders systemFolders = new XmlKeyedSection.SystemFolders();
            // The fallback location is the Thumbnails system folder plus the document id in Guid
            // "N" form (32 hex digits, no hyphens) with the extension appended, for example
            // Thumbnails\<32 hex digits>.jpg.
            string thumbnailPath = Path.Combine(systemFolders.Thumbnails, doc.Id.Value.ToString("N")
                + thumbnailExtension);

            string matchingCatalogFolder = "";
            foreach (CatalogFolderToCatalog cfc
                in doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CatalogFolderToCatalogCollectionByCatalogId)
            {
                // The trailing backslash makes the prefix test match whole folder names only. A
                // catalog folder C:\Docs then claims C:\Docs\a.pdf but not C:\Docs2\a.pdf.
                string testFolderPath = cfc.Folder.EndsWith("\\") ? cfc.Folder : cfc.Folder + "\\";
                if (docPath.StartsWith(testFolderPath))
                {
                    matchingCatalogFolder = testFolderPath;
                    // The first catalog folder that contains the document wins, and later folders
                    // are not checked.
                    break;
                }
            }

            if (!string.IsNullOrEmpty(matchingCatalogFolder))
            {
                // A matched document keeps its sub-folder layout under a folder named after the
                // catalog. For example, folder C:\Docs\, docPath C:\Docs\a\b.pdf, extension .jpg
                // and catalog Invoices give Thumbnails\Invoices\a\b.jpg.
                thumbnailPath = Path.Combine(systemFolders.Thumbnails +
                    Path.DirectorySeparatorChar.ToString() +
                    doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name,
                    Path.ChangeExtension(docPath.Substring(matchingCatalogFolder.Length), thumbnailExtension));
            }

            thumbnailPath = FilePath.ConstructFilePath(thumbnailPath, !overwriteExisting);
                //make sure we set unique when we are not overwriting
            
            if (!Directory.Exists(Path.GetDirectoryName(thumbnailPath)))
            {
                // CreateDirectory also creates any missing parent folders, so the deepest mirrored
                // sub-folder is ready before a thumbnail file is written there.
                Directory.CreateDirectory(Path.GetDirectoryName(thumbnailPath));
            }

            // ThumbnailPath is assigned before Save so the persisted row carries it. The returned
            // string is the same value.
            this.ThumbnailPath = thumbnailPath;
            this.Save();

            return thumbnailPath;
        }

        public string ConstructAndSaveThumbnailPath(string thumbnailExtension, bool overwriteExisting)
        {
            // This overload takes the path from GetDocPath on the parent version instead of from
            // the caller.
            string docPath = UpToDocumentVersionFile.UpToDocumentVersion.GetDocPath();
            return ConstructAndSaveThumbnailPath(docPath, thumbnailExtension, overwriteExisting);
        }

        #region UpTo Properties

        [XmlIgnore]
        public DocumentVersionFile UpToDocumentVersionFile
        {
            get
            {
                // The related file is loaded once and cached. While DocumentVersionId is null
                // nothing is loaded, the getter returns null, and it tries again on the next
                // access.
                if (this._UpToDocumentVersionFile == null)
                {
                    if(this.DocumentVersionId.HasValue)
                    {
                        this._UpToDocumentVersionFile = new BusinessObjects.DocumentVersionFile();
                        // The child object uses the same named connection as this entity, so its
                        // load goes to the same database.
                        this._UpToDocumentVersionFile.es.Connection.Name = base.es.Connection.Name;

                        this.SetPreSave("UpToDocumentVersionFile", this._UpToDocumentVersionFile);
                    
                        // The match is on DocumentVersionId, not on the file's own Id.
                        this._UpToDocumentVersionFile.Query.Where(this._UpToDocumentVersionFile.Query.DocumentVersionId == this.DocumentVersionId);
                        this._UpToDocumentVersionFile.Query.Load();
                    }
                }

                return this._UpToDocumentVersionFile;
            }

            set
            {
                // The old pre-save registration is dropped first, so a replaced object is no
                // longer attached to this entity's save. This setter leaves DocumentVersionId
                // unchanged and always raises PropertyChanged.
                this.RemovePreSave("UpToDocumentVersionFile");
                
                if (value == null)
                {
                    this._UpToDocumentVersionFile = null;
                }
                else
                {
                    this._UpToDocumentVersionFile = value;
                    this.SetPreSave("UpToDocumentVersionFile", this._UpToDocumentVersionFile);
                }
                this.OnPropertyChanged("UpToDocumentVersionFile");
            }
        }

  
        #endregion
        #region Private Methods, Queries, Enums

          /// <summary>
          /// No child collections are exposed for hierarchical binding.
          /// </summary>
          protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            
            return props;
        }

        /// <summary>
        /// No key copying happens before or after saves. A related object assigned through the
        /// setter does not change DocumentVersionId here.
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

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs an novel DocumentVersionThumbnail object.
        /// </summary>
        public DocumentVersionThumbnail()
        {

        }

        /// <summary>
        /// Constructs an DocumentVersionThumbnail object with values from a DataRow.
        /// </summary>
        public DocumentVersionThumbnail( DataRow row ) : base(row) { }

        #endregion
    
        #region Private Methods, Queries, Enums

        protected override IMetadata Meta
        {
            get{ return DocumentVersionThumbnailMetadata.Meta();}
        }
        
        

        #endregion

        /// <summary>
        ///	Used internally by the EntitySpaces implementation, do not use this object directly.
        /// </summary>
        protected override esDocumentVersionThumbnailQuery GetDynamicQuery()
        {
            // This returns the same instance as the Query property, so filters set through either
            // one apply to both.
            if (this.query == null)
            {
                this.query = new DocumentVersionThumbnailQuery();
                this.InitQuery(query);
            }
            return this.query;
        }
        
        /// <summary>
        ///	 Use with EntitySpaces query for additional filter capabilities. 
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public DocumentVersionThumbnailQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new DocumentVersionThumbnailQuery();
                    this.InitQuery(query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// 	Used internally to reset the extended query object when using it for Load methods.
        /// </summary>
        public void QueryReset()
        {
            // The next access to Query or GetDynamicQuery then builds and initialises a fresh
            // query.
            this.query = null;
        }

        /// <summary>
        ///	convenience method to run the query and Load data into this instance
        /// </summary>
        public bool Load(DocumentVersionThumbnailQuery query)
        {
            // The supplied query replaces the cached one before it is initialised for this entity.
            // Query then returns it, and Load reports whether any row was found.
            this.query = query;
            this.InitQuery(query);
            return this.Query.Load();
        }
        
        #region Privates
        DocumentVersionThumbnailQuery query;
        private DocumentVersionFile _UpToDocumentVersionFile;

        #endregion
    }
}
