/*
 * Stores the thumbnail path for a post-scan document and links back to that document through a
 * lazily loaded parent reference. ConstructAndSaveThumbnailPath works out a path under the
 * configured thumbnail root, creates its folder, writes the path into ThumbnailPath and saves the
 * entity. The parent is fetched by PostScanDocumentId on first read and registered with
 * SetPreSave. ApplyPreSaveKeys copies the parent's Id back into PostScanDocumentId before a save.
 * The Query property and GetDynamicQuery share one lazily created query field.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery.Sql;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class PostScanDocumentThumbnail : esPostScanDocumentThumbnail
	{
        private const string codingQueueSubFolder = "_CodingQueue_"; 

        private PostScanDocument _UpToPostScanDocument;
        
        /// <summary>
        /// PostScanDocumentId must be set, because .Value on a null id throws before anything else
        /// runs. By default the relative path is the subfolder, then the id in "N" form (32 hex
        /// digits, no hyphens), then the extension appended as given.
        /// </summary>
        public string ConstructAndSaveThumbnailPath(string thumbnailExtension)
        {
            XmlKeyedSection.SystemFolders sysFolders = new XmlKeyedSection.SystemFolders();

            string thumbnailRoot = sysFolders.Thumbnails;
            string thumbnailRelPath = codingQueueSubFolder + Path.DirectorySeparatorChar +
                this.PostScanDocumentId.Value.ToString("N") + thumbnailExtension;

            // determine if the document is in the postscan folder
            string psq = sysFolders.PostScanQueue;
            
            // Case-sensitive prefix test against the post-scan queue folder; reading
            // UpToPostScanDocument here loads the parent if it is not cached yet. On a match, the
            // rest of the document path is kept under the subfolder with its extension swapped.
            // For example, queue "Q:\scan\" and document "Q:\scan\b1\p.tif" with ".png" give
            // "_CodingQueue_\b1\p.png".
            if (this.UpToPostScanDocument.DocumentPath.StartsWith(psq))
            {
                // then place the thumbnail at a location appropriately mimicing the original
                // document's path in the post scan path
                thumbnailRelPath = 
                    codingQueueSubFolder + Path.DirectorySeparatorChar +
                    Path.ChangeExtension(
                        this.UpToPostScanDocument.DocumentPath.Substring(psq.Length),
                        thumbnailExtension);
            }

            string thumbnailPath = Path.Combine(thumbnailRoot, thumbnailRelPath);
            thumbnailPath = FilePath.ConstructFilePath(thumbnailPath, true);

            // ensure the directory exists for saving
            string thumbnailDir = Path.GetDirectoryName(thumbnailPath);
            
            // The folder is created before the save, so the stored path never names a directory
            // that is missing when the caller writes the image.
            if (!Directory.Exists(thumbnailDir))
                Directory.CreateDirectory(thumbnailDir);
            
            // save the file path using the entity
            ThumbnailPath = thumbnailPath;
            // Persists ThumbnailPath immediately. Only the location is recorded here; no image
            // file is written.
            Save();
            // return the path for convenience
            return thumbnailPath;
        }
        
        [System.Xml.Serialization.XmlIgnore]
        public PostScanDocument UpToPostScanDocument
        {
            // Loads only once. After the first read the field holds an entity even if no row
            // matched, because the Load result is ignored, so later reads don't retry. Returns
            // null while both the cache and PostScanDocumentId are null. The query runs on the
            // connection with this entity's name.
            get
            {
                if (this._UpToPostScanDocument == null && PostScanDocumentId != null)
                {
                    this._UpToPostScanDocument = new PostScanDocument();
                    this._UpToPostScanDocument.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToPostScanDocument", this._UpToPostScanDocument);
                    this._UpToPostScanDocument.Query.Where(this._UpToPostScanDocument.Query.Id == this.PostScanDocumentId);
                    this._UpToPostScanDocument.Query.Load();
                }

                return this._UpToPostScanDocument;
            }
            
            // Unlike ReportColumn's parent setters, this one leaves PostScanDocumentId alone; the
            // id is aligned only when ApplyPreSaveKeys runs. PropertyChanged is raised on every
            // set, even when the same value is assigned again.
            set
            {
                this.RemovePreSave("UpToPostScanDocument");
                
                if (value == null)
                {
                    this._UpToPostScanDocument = null;
                }
                else
                {
                    this._UpToPostScanDocument = value;
                    this.SetPreSave("UpToPostScanDocument", this._UpToPostScanDocument);
                }
                
                this.OnPropertyChanged("UpToPostScanDocument");
            }
        }
		/// <summary>
		/// No child collections are exposed for hierarchical binding.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
		
		/// <summary>
		/// Skipped for deleted entities, and when the parent was never read or assigned. In those
		/// cases PostScanDocumentId keeps its own value.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToPostScanDocument != null)
			{
				this.PostScanDocumentId = this._UpToPostScanDocument.Id;
			}
		}
		
	
		
		
		
		
		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}
		
		
        public PostScanDocumentThumbnail()
        {
        }
		
        public PostScanDocumentThumbnail(DataRow row) : base(row)
        {
        }
		
		
		
		override protected IMetadata Meta
		{
			get
			{
				return PostScanDocumentThumbnailMetadata.Meta();
			}
		}
		
		override protected esPostScanDocumentThumbnailQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new PostScanDocumentThumbnailQuery();
				this.InitQuery(this.query);
			}
			
			return this.query;
		}		
		
		[BrowsableAttribute( false )]
		public PostScanDocumentThumbnailQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new PostScanDocumentThumbnailQuery();
					base.InitQuery(this.query);
				}
				
				return this.query;
			}
		}
				
		public void QueryReset()
		{
			this.query = null;
		}


		/// <summary>
		/// The caller's query becomes the stored one, so later Query reads return it until
		/// QueryReset.
		/// </summary>
		public bool Load(PostScanDocumentThumbnailQuery query)
		{
			this.query = query;
			base.InitQuery(this.query);
			return this.Query.Load();
		}
		
		private PostScanDocumentThumbnailQuery query;
	}
}
