/*
 * Loads the folder-build items of a document type in ItemOrder order and turns them, with a
 * document's field values, into a filing folder path. BuildFolderPath tries three sources in turn:
 * a catalog folder given an override path, then the document type's folder-building rules (mapped
 * to FilingRuleEvaluator parts), then the caller's default path. Every result is passed through
 * FilingRuleEvaluator.ResolveContainedPath against its root, and again after any folder is
 * created. The other members are EntitySpaces collection plumbing around one lazily created query
 * object, which LoadAll, LoadCustom, Load and QueryReset all share.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml.Serialization;

    using EntitySpaces.Core;
    using EntitySpaces.Interfaces;

    /// <summary>
    /// Encapsulates the 'DocTypeFolderBuildItemCollection' collection
    /// </summary>

    [Serializable]
    [XmlType("DocTypeFolderBuildItemCollection")]
    public class DocTypeFolderBuildItemCollection : esDocTypeFolderBuildItemCollection, IEnumerable<DocTypeFolderBuildItem>
    {
        /// <summary>
        /// The single query this collection loads through: created on first use by Query or
        /// GetDynamicQuery, replaced by Load(query) and cleared by QueryReset.
        /// </summary>
        private DocTypeFolderBuildItemQuery query;

        /// <summary>
        /// Adds an ascending ItemOrder sort to the shared query before the base load, so items
        /// arrive in the order they are built into a path.
        /// </summary>
        public override bool LoadAll()
        {
            this.Query.OrderBy(Query.ItemOrder.Ascending);
            return base.LoadAll();
        }

        /// <summary>
        /// Filters the shared query to one document type and sorts by ItemOrder;
        /// BuildRelativeFolder reads parts strictly in sequence, so this order decides the shape of
        /// the folder path.
        /// </summary>
        public bool LoadCustom(Guid DocTypeId)
        {
            this.Query.Where(this.Query.DocTypeId.Equal(DocTypeId));
            this.Query.OrderBy(Query.ItemOrder.Ascending);
            return this.Query.Load();
        }

        /// <summary>
        /// Returns an absolute folder path for a document of the given type and fills tracker with
        /// the type id and the folder prefixes that end with the document type name; may create
        /// directories along the way.
        /// </summary>
        public static string BuildFolderPath(
            Guid docTypeId,
            Dictionary<Guid, string> fieldsAndValues,
            string defaultFolderPath,
            string folderOverrideRootedPath,
            bool createFolder,
            out FolderBuilderDocTypeTracker tracker)
        {
            // Stays empty while no catalog override succeeds, which is what lets the rule-based
            // branch below run.
            string folderPath = string.Empty;
            // Root that the final path must stay inside: the matched catalog folder for an
            // override, otherwise the catalog's capture base destination path.
            string containmentRoot = null;
            tracker = new FolderBuilderDocTypeTracker();

            DocType docType = new DocType();
            docType.LoadByPrimaryKey(docTypeId);
            tracker.DocTypeId = docTypeId;

            // First, try the catalog's custom destination folder, if the document type
            // is associated with one.

            if (folderOverrideRootedPath != null)
            {
                // Each folder linked to the document type's catalog is tried in turn, and the
                // first one that resolves and can be created wins.
                foreach (CatalogFolderToCatalog catFldToCat in
                    docType.UpToCatalogByCatalogId.CatalogFolderToCatalogCollectionByCatalogId)
                {
                    // ResolveContainedPath throws FilingPathException, an ArgumentException, when
                    // the folder is not rooted or the override leaves it; these caught exceptions
                    // just move the loop on to the next catalog folder.
                    try
                    {
                        folderPath = FilingRuleEvaluator.ResolveContainedPath(catFldToCat.Folder, folderOverrideRootedPath);
                        containmentRoot = catFldToCat.Folder;

                        if (!System.IO.Directory.Exists(folderPath))
                        {
                            System.IO.Directory.CreateDirectory(folderPath);
                        }

                        break;
                    }
                    catch (System.InvalidOperationException)
                    {
                    }
                    catch (System.ArgumentException)
                    {
                    }
                    catch (System.NotSupportedException)
                    {
                    }
                }
            }

            // If that didn't work, try the doc type's custom folder filing rules
            if (String.IsNullOrEmpty(folderPath))
            {
                if (docType.FolderBuildingEnabled.Value)
                {
                    containmentRoot = docType.UpToCatalogByCatalogId.CaptureBaseDestinationPath;

                    DocTypeFolderBuildItemCollection docTypeFolderBuildItemColl =
                        new DocTypeFolderBuildItemCollection();
                    docTypeFolderBuildItemColl.LoadCustom(docType.Id.Value);

                    // Maps each item type to a Kind string; any type other than DocumentType,
                    // Field or Text becomes "new-folder". Only field parts carry a date format,
                    // taken from the linked field's Format.
                    var selectedParts = docTypeFolderBuildItemColl.Cast<DocTypeFolderBuildItem>().Select(
                        fbi => new FilingRuleEvaluator.Part
                        {
                            Kind = fbi.ItemTypeEnum == DocTypeFolderBuildItemType.DocumentType
                                ? "document-type"
                                : fbi.ItemTypeEnum == DocTypeFolderBuildItemType.Field
                                    ? "field"
                                    : fbi.ItemTypeEnum == DocTypeFolderBuildItemType.Text ? "literal" : "new-folder",
                            FieldId = fbi.DocTypeFieldId,
                            Text = fbi.ItemText,
                            DateFormat = fbi.ItemTypeEnum == DocTypeFolderBuildItemType.Field
                                ? fbi.UpToDocTypeFieldByDocTypeFieldId.Format
                                : null,
                            MaximumCharacters = fbi.NumFieldSubfolderChars
                        }).ToList();
                    // Filled by BuildRelativeFolder with the path prefix as it stands after each
                    // document-type part.
                    var docTypeFolders = new List<string>();
                    // Passes true for enabled because FolderBuildingEnabled was already checked
                    // above.
                    folderPath = FilingRuleEvaluator.BuildRelativeFolder(
                        docType.Name,
                        true,
                        docType.FolderEmptyFieldText,
                        docType.FolderFileBuilderInvalidChar,
                        selectedParts,
                        fieldsAndValues,
                        docTypeFolders);
                    // Each prefix is made absolute under the capture base, so with base C:\Capture
                    // a prefix "Invoices" becomes C:\Capture\Invoices.
                    tracker.DocTypeFolders.AddRange(
                        docTypeFolders.Select(
                            value => FilingRuleEvaluator.ResolveContainedPath(
                                docType.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
                                value)));

                    // BuildRelativeFolder rejects rooted results, so Combine always keeps the
                    // capture base in front of the relative folder.
                    folderPath = System.IO.Path.Combine(docType.UpToCatalogByCatalogId.CaptureBaseDestinationPath, folderPath);

                    folderPath = folderPath.Trim();
                    folderPath = Dravobex.NetExt.IO.PathUtility.SubstituteInvalidPathChars(
                        folderPath,
                        docType.FolderFileBuilderInvalidChar);
                    // The cut can fall mid-name and leave trailing spaces, so the result is
                    // trimmed again.
                    if (folderPath.Length > 247)
                    {
                        // trim of anything longer than max dir length
                        folderPath = folderPath.Substring(0, 247);
                        folderPath = folderPath.Trim();
                    }

                    // Resolved again because substitution and truncation changed the string after
                    // the relative folder was checked.
                    folderPath = FilingRuleEvaluator.ResolveContainedPath(
                        docType.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
                        folderPath);
                }
                else
                {
                    // With folder building off, the default path is used after character
                    // substitution; it is still checked against the capture base below, so a
                    // relative default lands under the base and a rooted one must lie inside it.
                    containmentRoot = docType.UpToCatalogByCatalogId.CaptureBaseDestinationPath;
                    folderPath = Dravobex.NetExt.IO.PathUtility.SubstituteInvalidPathChars(
                        defaultFolderPath,
                        docType.FolderFileBuilderInvalidChar);
                }
            }
            else
            {
                folderPath = Dravobex.NetExt.IO.PathUtility.SubstituteInvalidPathChars(
                    folderPath,
                    docType.FolderFileBuilderInvalidChar);
            }

            // Final containment check for every branch; it is skipped only when the path or its
            // root is empty.
            folderPath = folderPath.Trim();

            if (!string.IsNullOrEmpty(folderPath) && !string.IsNullOrEmpty(containmentRoot))
            {
                folderPath = FilingRuleEvaluator.ResolveContainedPath(containmentRoot, folderPath);
            }

            if (createFolder)
            {
                if (!string.IsNullOrEmpty(folderPath) && !System.IO.Directory.Exists(folderPath))
                {
                    System.IO.Directory.CreateDirectory(folderPath);
                    // The reparse-point check in ResolveContainedPath only looks at segments that
                    // already exist, so it is run again once the new directories are on disk.
                    folderPath = FilingRuleEvaluator.ResolveContainedPath(containmentRoot, folderPath);
                }
            }

            return folderPath;
        }

        /// <summary>
        /// Filled in by BuildFolderPath; the internal constructor keeps creation inside this
        /// assembly.
        /// </summary>
        [Serializable]
        public class FolderBuilderDocTypeTracker
        {
            public Guid? DocTypeId = null;
            public List<string> DocTypeFolders = new List<string>();

            internal FolderBuilderDocTypeTracker()
            {
            }
        }

        /// <summary>
        /// Copies the items into a new list through the typed enumerator, in the collection's
        /// current order.
        /// </summary>
        public static implicit operator List<DocTypeFolderBuildItem>(DocTypeFolderBuildItemCollection coll)
        {
            List<DocTypeFolderBuildItem> list = new List<DocTypeFolderBuildItem>();

            foreach (DocTypeFolderBuildItem rv in coll)
            {
                list.Add(rv);
            }

            return list;
        }

        /// <summary>
        /// Gets the Metadata for the class
        /// </summary>
        protected override IMetadata Meta
        {
            get
            {
                return DocTypeFolderBuildItemMetadata.Meta();
            }
        }

        /// <summary>
        /// Gets a DynamicQuery for this entity
        /// </summary>
        /// <returns>An esDynamicQuery object containing the current query</returns>
        protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
        {
            // Shares the lazy creation used by the Query property, so both return the same
            // instance.
            if (this.query == null)
            {
                this.query = new DocTypeFolderBuildItemQuery();
                this.InitQuery(query);
            }

            return this.query;
        }

        /// <summary>
        /// CreateEntityForCollection
        /// </summary>
        /// <param name="row">The DataRow of data for the new Entity</param>
        /// <returns>An esEntity object</returns>
        protected override esEntity CreateEntityForCollection(System.Data.DataRow row)
        {
            return new DocTypeFolderBuildItem(row);
        }

        /// <summary>
        /// CreateEntity
        /// </summary>
        /// <returns>An esEntity object</returns>
        protected override EntitySpaces.Core.esEntity CreateEntity()
        {
            return new DocTypeFolderBuildItem();
        }

        [BrowsableAttribute(false)]
        public DocTypeFolderBuildItemQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new DocTypeFolderBuildItemQuery();
                    this.InitQuery(query);
                }

                return query;
            }
        }

        /// <summary>
        /// The next use of Query builds a fresh query, dropping the where and order clauses that
        /// LoadAll or LoadCustom added.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Loads a collection from an ad hoc DynamicQuery
        /// </summary>
        /// <returns>Returns true on success, false on failure</returns>
        public bool Load(DocTypeFolderBuildItemQuery query)
        {
            // Replaces the shared query with the caller's, so later LoadAll or LoadCustom calls
            // add their clauses onto it.
            this.query = query;
            this.InitQuery(this.query);
            return Query.Load();
        }

        /// <summary>
        /// Adds a new entity to the collection
        /// </summary>
        /// <returns></returns>
        public DocTypeFolderBuildItem AddNew()
        {
            DocTypeFolderBuildItem entity = this.AddNewEntity() as DocTypeFolderBuildItem;
            return entity;
        }

        public DocTypeFolderBuildItem FindByPrimaryKey(System.Guid id)
        {
            // Boxes the Guid to reach the base lookup that takes an object key.
            return this.FindByPrimaryKey((System.Object)id) as DocTypeFolderBuildItem;
        }

        #region IEnumerable<DocTypeFolderBuildItem> Members

        /// <summary>
        /// Wraps the non-generic enumerator; an element that is not a DocTypeFolderBuildItem comes
        /// out as null because of the as cast.
        /// </summary>
        IEnumerator<DocTypeFolderBuildItem> IEnumerable<DocTypeFolderBuildItem>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
            System.Collections.IEnumerator iterator = enumerable.GetEnumerator();
            while (iterator.MoveNext())
                yield return iterator.Current as DocTypeFolderBuildItem;
        }

        #endregion

    }
}
