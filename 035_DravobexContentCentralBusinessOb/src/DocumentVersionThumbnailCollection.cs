/*
 * Adds bulk operations to the thumbnail collection. One looks up thumbnail paths for many document
 * versions with batched IN-clause selects; the other marks every thumbnail in a catalog as
 * unprocessed with a single joined UPDATE. The rest wires the collection into the entity
 * framework: entity creation from DataRows, a lazily created shared query, lookup by
 * DocumentVersionId, and typed enumeration that the list conversion relies on.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [XmlType("DocumentVersionThumbnailCollection")]
    public class DocumentVersionThumbnailCollection :
        esDocumentVersionThumbnailCollection,
        IEnumerable<DocumentVersionThumbnail>
    {
        /// <summary>
        /// Loads the thumbnail for multiple document versions in one query.
        /// </summary>
        /// <param name="documentVersionIds">The ids.</param>
        public static Dictionary<Guid, string> LoadThumbnailPathsByVersionIds(
            IEnumerable<Guid> documentVersionIds)
        {
            Dictionary<Guid, string> thumbPathLookup = new Dictionary<Guid, string>();

            //handle in clause params max of 1000
            List<Guid> allDvIds = documentVersionIds == null ? new List<Guid>() : documentVersionIds.ToList();
            // Duplicates are removed so each id is sent once. A null input becomes an empty list
            // and returns an empty dictionary just below.
            allDvIds = allDvIds.Distinct().ToList();
            if (allDvIds.Count == 0)
            {
                return thumbPathLookup;
            }

            // Ids are processed in blocks of 1000 to respect the IN-clause limit. For example,
            // 2500 ids give blocks at 0, 1000 and 2000 of sizes 1000, 1000 and 500, so three
            // queries run.
            for (int i = 0; i < allDvIds.Count; i += 1000)
            {
                List<Guid> dvIds = allDvIds.Skip(i).Take(1000).ToList();

                DocumentVersionThumbnailCollection thumbs = new DocumentVersionThumbnailCollection();
                EntitySpaces.Interfaces.esParameters pms = new EntitySpaces.Interfaces.esParameters();
                // The IN-list text and the parameter values are built from the same id block with
                // the same "dvId" prefix. Both calls must stay in step so each placeholder has a
                // value.
                string dvIdParams = Common.GetInClauseParams(dvIds, "dvId");
                Common.AddInClauseParamValues(pms, dvIds, "dvId");
                StringBuilder sql = new StringBuilder();
                // This produces SELECT [table].* FROM [table] WHERE [table].[DocumentVersionId] IN
                // (placeholders). The table name comes from the collection's es.Source and the
                // column name from metadata.
                sql.AppendFormat("SELECT [{0}].* FROM [{0}] WHERE [{0}].[{1}] IN ({2})",
                    thumbs.es.Source, DocumentVersionThumbnailMetadata.ColumnNames.DocumentVersionId, dvIdParams);
                // Load returns false when the block matched no rows. Those ids are simply missing
                // from the result.
                bool thumbReturned = thumbs.Load(EntitySpaces.Interfaces.esQueryType.SQL, sql.ToString(), pms);

                if (thumbReturned)
                {
                    foreach (DocumentVersionThumbnail thumb in thumbs)
                    {
                        if (thumb.DocumentVersionId.HasValue)
                        {
                            // Versions without a thumbnail row are absent from the dictionary. A
                            // row whose ThumbnailPath is null is still added, with a null value.
                            thumbPathLookup[thumb.DocumentVersionId.Value] = thumb.ThumbnailPath;
                        }
                    }
                }
            }

            return thumbPathLookup;
        }

        /// <summary>
        /// Sets Processed to 0 for every thumbnail whose version's document has a doc type in the
        /// given catalog. The filter follows the chain thumbnail → document version → document →
        /// doc type.
        /// </summary>
        public static void ResetThumbnailsForCatalog(Guid catalogId)
        {
            DocumentVersionThumbnailCollection thumbnails = new DocumentVersionThumbnailCollection();
            DocumentVersion docVersion = new DocumentVersion();
            Document doc = new Document();
            DocType docType = new DocType();

            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("UPDATE [{0}]", thumbnails.es.Source);
            sql.AppendFormat(" SET [{0}].[{1}] = 0",
                thumbnails.es.Source, DocumentVersionThumbnailMetadata.ColumnNames.Processed);
            sql.AppendFormat(" FROM [{0}]", thumbnails.es.Source);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                docVersion.es.Source, thumbnails.es.Source,
                DocumentVersionThumbnailMetadata.ColumnNames.DocumentVersionId,
                DocumentVersionMetadata.ColumnNames.Id);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                doc.es.Source, docVersion.es.Source,
                DocumentVersionMetadata.ColumnNames.DocumentId,
                DocumentMetadata.ColumnNames.Id);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                docType.es.Source, doc.es.Source,
                DocumentMetadata.ColumnNames.DocTypeId,
                DocTypeMetadata.ColumnNames.Id);
            // The catalog id is passed as the @catalogId parameter instead of being written into
            // the SQL text.
            sql.AppendFormat(" WHERE [{0}].[{1}] = @catalogId",
                docType.es.Source, DocTypeMetadata.ColumnNames.CatalogId);

            EntitySpaces.Interfaces.esParameters pms = new EntitySpaces.Interfaces.esParameters();
            pms.Add("catalogId", catalogId);
            esUtility util = new esUtility();
            // The update runs directly against the database, so thumbnail entities already loaded
            // in memory keep their old Processed values.
            util.ExecuteNonQuery(EntitySpaces.Interfaces.esQueryType.SQL, sql.ToString(), pms);
        }
        #region Conversion Operators

        /// <summary>
        /// Copies the current items into a new list in enumeration order. Later changes to the
        /// collection do not show in the list.
        /// </summary>
        public static implicit operator List<DocumentVersionThumbnail>(DocumentVersionThumbnailCollection coll)
        {
            List<DocumentVersionThumbnail> list = new List<DocumentVersionThumbnail>();
            foreach (DocumentVersionThumbnail emp in coll)
            {
                list.Add(emp);
            }

            return list;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a novel DocumentVersionThumbnailCollection object.
        /// </summary>
        public DocumentVersionThumbnailCollection() { }

        #endregion
    
        #region Private Methods, Queries, Enums

 

        #endregion

    

        protected override IMetadata Meta
        {
            get { return DocumentVersionThumbnailMetadata.Meta(); }
        }

        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new DocumentVersionThumbnailQuery();
                this.InitQuery(query);
            }
            return this.query;
        }

        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            // Each loaded DataRow becomes a typed thumbnail entity, which lets the typed
            // enumerator and FindByPrimaryKey cast results.
            return new DocumentVersionThumbnail(row);
        }
        protected override esEntity CreateEntity()
        {
            return new DocumentVersionThumbnail();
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
            this.query = null;
        }

        /// <summary>
        ///	convenience method to run the query and Load data into this instance
        /// </summary>
        public bool Load(DocumentVersionThumbnailQuery query)
        {
            this.query = query;
            this.InitQuery(query);
            return this.Query.Load();
        }
        
        #region Privates

        DocumentVersionThumbnailQuery query;


        #endregion
        #region Custom Find By Methods

        public DocumentVersionThumbnail AddNew()
        {
            DocumentVersionThumbnail entity = this.AddNewEntity() as DocumentVersionThumbnail;

            return entity;
        }

        /// <summary>
        /// The primary key of a thumbnail is its DocumentVersionId, so at most one thumbnail per
        /// document version can be found this way.
        /// </summary>
        public  DocumentVersionThumbnail FindByPrimaryKey(Guid documentVersionId)
        {
            return this.FindByPrimaryKey((object)documentVersionId) as DocumentVersionThumbnail;
        }

 

        #endregion

        /// <summary>
        /// This wraps the base non-generic enumerator and casts with "as", so an item that is not a
        /// DocumentVersionThumbnail would be yielded as null instead of throwing.
        /// </summary>
        System.Collections.Generic.IEnumerator<DocumentVersionThumbnail> System.Collections.Generic.IEnumerable<DocumentVersionThumbnail>.GetEnumerator()
        {
            System.Collections.IEnumerable enumer = this;
            System.Collections.IEnumerator iterator = enumer.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return iterator.Current as DocumentVersionThumbnail;
            }

        }
    }
}
