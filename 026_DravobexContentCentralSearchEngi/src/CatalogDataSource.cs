/*
 * Feeds documents from one catalog to the dtSearch indexer as a DataSource, one document per
 * GetNextDoc call after Rewind. It first walks an explicit list of document version ids, loading
 * them in windows of 25 with batched queries. When enabled, it then pages through the catalog's
 * modified document version files 25 at a time. For each document it resolves the file path,
 * imports and saves search field values, builds the tab-delimited field string and chooses between
 * stored full text and the file itself, setting the base class properties the indexer reads. On
 * the following GetNextDoc call it writes back the previous document's dtSearch type id and clears
 * its requires-indexing flag, either saving at once or marking the page buffer for a batched save.
 * Failures are caught, logged and recorded as a phase, exception type and document id instead of
 * being thrown.
 */
using System;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using dtSearch.Engine;

namespace Dravobex.ContentCentral.SearchEngine {
    /// <summary>
    /// The dtSearch engine drives this class through Rewind and repeated GetNextDoc calls; every
    /// other member supports those two entry points and keeps its state in the private fields at
    /// the end of the class.
    /// </summary>
    public class CatalogDataSource : DataSource {
        /// <summary>
        /// Convenience overload that builds an unrestricted source, so listed versions from any
        /// catalog are accepted.
        /// </summary>
        internal CatalogDataSource(Guid catalogId
            , bool updateModifiedDocs
            , List<Guid> specifiedDocVersionsToUpdate
            , Engine admSE)
            : this(catalogId, updateModifiedDocs, specifiedDocVersionsToUpdate, admSE, false) {
        }

        /// <summary>
        /// updateModifiedDocs turns on the paged scan of modified files after the listed versions;
        /// restrictListedVersionsToCatalog makes GetNextDoc skip listed versions whose document
        /// type belongs to a catalog other than catalogId.
        /// </summary>
        internal CatalogDataSource(Guid catalogId
            , bool updateModifiedDocs
            , List<Guid> specifiedDocVersionsToUpdate
            , Engine admSE
            , bool restrictListedVersionsToCatalog) {
            // A restricted source may only index the versions it is given: it is rejected when the
            // list is null or empty, or when a modified-document scan is also requested.
            if (restrictListedVersionsToCatalog
                && (updateModifiedDocs || specifiedDocVersionsToUpdate == null || specifiedDocVersionsToUpdate.Count == 0)) {
                throw new ArgumentException("A forced source requires an explicit nonempty version list without a modified-document scan.");
            }

            _admSE = admSE;
            _catalogId = catalogId;
            _updateModifiedDocVersions = updateModifiedDocs;
            // The list is kept by reference, not copied, so GetNextDoc indexes into the caller's
            // own list.
            _specifiedDocVersionsToUpdate = specifiedDocVersionsToUpdate;
            _restrictListedVersionsToCatalog = restrictListedVersionsToCatalog;
        }

        /// <summary>
        /// Becomes true on any recorded failure, including a single field import error, and is
        /// never reset, so it can be true even when CompletedAllTasks is also true.
        /// </summary>
        public bool HasError { get { return _hasError; } }
        /// <summary>
        /// Set only when GetNextDoc reaches the end of its input normally; a false return from the
        /// catch block leaves it false, which lets the caller tell a failure apart from the end of
        /// the data.
        /// </summary>
        public bool CompletedAllTasks { get { return _completedAllTasks; } }
        /// <summary>
        /// Describes the most recent failure only; each RecordFailure call replaces it.
        /// </summary>
        public CatalogDataSourceFailureInfo LastFailureInfo { get; private set; }
        /// <summary>
        /// Returns a new read-only copy on each call, so ids added later do not show up in a copy
        /// already handed out.
        /// </summary>
        public IReadOnlyCollection<Guid> ProcessedDocumentVersionIds { get { return new List<Guid>(_processedDocumentVersionIds).AsReadOnly(); } }

        /// <summary>
        /// Resets the cursor for a fresh pass. Clearing the current file keeps GetNextDoc from
        /// saving a stale document, and a prefetched-through index of 0 forces the first window to
        /// load at index 0. With no listed versions, the first modified page is loaded here, which
        /// also sets the row number back to -1.
        /// </summary>
        public override bool Rewind() {
            _currentDocumentVersionFile = null;
            _specifiedDocVersionsIndex = -1;
            _specifiedVersionsPrefetchedThroughIndex = 0;

            if (_specifiedDocVersionsToUpdate.Count < 1)
                LoadNextModifiedDocSet();

            return true;
        }

        /// <summary>
        /// Finishes the previous document and then advances to the next one, listed versions first
        /// and modified files second. It returns true once the base properties describe a new
        /// document, and false when input is exhausted or an exception was caught. The failure
        /// phase set before each step is what LastFailureInfo reports if that step throws.
        /// </summary>
        public override bool GetNextDoc() {
            try {
                LogEvent("GetNextDoc", "Save previous doc info");
                SetFailurePhase("Saving previous document metadata");

                // DocTypeId is the base class value for the document just handled. It is written
                // back only when dtSearch reported no error and only when it differs, so unchanged
                // rows are not saved.
                if (!this.WasDocError) {
                    if (_currentDocumentVersionFile != null) {
                        if (_currentDocumentVersionFile.DtsDocTypeId.Value != DocTypeId) {
                            _currentDocumentVersionFile.DtsDocTypeId = DocTypeId;
                            // The index has not been advanced yet, so it still identifies the
                            // previous document. Below Count it came from the listed versions and
                            // is saved on its own; otherwise it belongs to the modified page, and
                            // the whole page is saved later by SaveModifiedDocBuffer.
                            if (_specifiedDocVersionsIndex < _specifiedDocVersionsToUpdate.Count) {
                                LogEvent("GetNextDoc", "Attempt to save _currentDocumentVersionFile (previous doc)");
                                _currentDocumentVersionFile.Save();
                            }
                            else {
                                LogEvent("GetNextDoc", "Flag to save documentversion buffer (previous docs)");
                                _saveDocumentVersionBuffer = true;
                            }
                        }
                    }
                }

                LogEvent("GetNextDoc", "Remove RequiresIndexing flag");
                SetFailurePhase("Clearing requires-indexing flag");

                // Unlike the type id step, this runs even when WasDocError is true, so a document
                // that dtSearch reported an error for still loses its requires-indexing flag.
                if (_currentDocumentVersionFile != null) {
                    var document = _currentDocumentVersionFile.UpToDocumentVersion.UpToDocumentByDocumentId;

                    if (document.RequiresIndexing.Value) {
                        document.RequiresIndexing = false;

                        // Same split as above: listed versions are saved immediately, while page
                        // rows wait for the batched page save.
                        if (_specifiedDocVersionsIndex < _specifiedDocVersionsToUpdate.Count) {
                            LogEvent("GetNextDoc", "Attempt to save _currentDocumentVersionFile (previous doc)");
                            _currentDocumentVersionFile.Save();
                        }
                        else {
                            LogEvent("GetNextDoc", "Flag to save documentversion buffer (previous docs)");
                            _saveDocumentVersionBuffer = true;
                        }
                    }
                }

                LogEvent("GetNextDoc", "Get next doc");
                SetFailurePhase("Loading next document");

                // Moves from -1 to 0 on the first call after Rewind; once past the end of the
                // list, the loop is skipped and control falls through to the modified scan.
                _specifiedDocVersionsIndex++;
                while (_specifiedDocVersionsIndex < _specifiedDocVersionsToUpdate.Count) {
                    // Loads a batch window only when the index crosses the previous window's end,
                    // so most iterations just read from the prefetched dictionary.
                    PrefetchSpecifiedDocVersionsWindow();
                    var docVersionId = _specifiedDocVersionsToUpdate[_specifiedDocVersionsIndex];

                    LogEvent("GetNextDoc", string.Format("docVersion.LoadByPrimaryKey, _specifiedDocVersionsIndex = {0}", _specifiedDocVersionsIndex.ToString()));

                    DocumentVersion docVersion;
                    // A version missing from the prefetch, for example after a window query failed
                    // and the dictionaries were emptied, is loaded on its own; a version that
                    // cannot be loaded is skipped.
                    if (!_prefetchedSpecifiedVersionsById.TryGetValue(docVersionId, out docVersion)) {
                        docVersion = new DocumentVersion();
                        if (!docVersion.LoadByPrimaryKey(docVersionId))
                            docVersion = null;
                    }
                    if (docVersion != null) {
                        if (_restrictListedVersionsToCatalog) {
                            // Forced jobs can name a version from another catalog. Skip it before reading files or
                            // document properties so the target catalog index cannot receive foreign documents.
                            var document = docVersion.UpToDocumentByDocumentId;
                            // The document must have an id and a type whose catalog equals
                            // _catalogId. Otherwise the index is advanced here, and continue skips
                            // the shared increment at the bottom of the loop.
                            if (!document.Id.HasValue || !document.DocTypeId.HasValue || document.UpToDocTypeByDocTypeId.CatalogId != _catalogId) {
                                _specifiedDocVersionsIndex++;
                                continue;
                            }
                        }
                        // A version with no file row is logged and skipped rather than ending the
                        // scan.
                        if (docVersion.DocumentVersionFile == null) {
                            LogEvent("GetNextDoc", string.Format("docVersion.DocumentVersionFile is null, id = {0}", _specifiedDocVersionsToUpdate[_specifiedDocVersionsIndex].ToString()));
                        }
                        else {
                            LogEvent("GetNextDoc", string.Format("docVersion.DocumentVersionFile loaded, id = {0}", _specifiedDocVersionsToUpdate[_specifiedDocVersionsIndex].ToString()));
                            _currentDocumentVersionFile = docVersion.DocumentVersionFile;

                            LogEvent("GetNextDoc", "Call to SetDataSourceForCurrentDocumentVersionFile()");
                            SetFailurePhase("Preparing document for dtSearch");
                            // Sets the base class properties for the new document before returning
                            // true, so dtSearch reads this document's values on return.
                            SetDataSourceForCurrentDocumentVersionFile();
                            return true;
                        }
                    }

                    _specifiedDocVersionsIndex++;
                }

                if (_updateModifiedDocVersions) {
                    LogEvent("GetNextDoc", "_updateModifiedDocVersions == true");
                    LogEvent("GetNextDoc", string.Format("_modifiedDocVersionFilesBuffer.Count == {0}", _modifiedDocVersionFilesBuffer.Count.ToString()));
                    SetFailurePhase("Moving to next modified document");

                    // Row numbers start at -1 after each page load, so the first increment selects
                    // row 0.
                    _modifiedDocVersionFilesRowNumber++;
                    if (_modifiedDocVersionFilesRowNumber < _modifiedDocVersionFilesBuffer.Count) {
                        LogEvent("GetNextDoc", "_currentDocumentVersionFile = _modifiedDocVersionFilesBuffer[_modifiedDocVersionFilesRowNumber]");
                        _currentDocumentVersionFile = _modifiedDocVersionFilesBuffer[_modifiedDocVersionFilesRowNumber];
                        SetFailurePhase("Preparing document for dtSearch");
                        SetDataSourceForCurrentDocumentVersionFile();
                        return true;
                    }
                    // A page shorter than _pageSize was the last one. With 25 per page and a page
                    // of 10 rows, reaching row 10 here means no further page exists, so pending
                    // changes are saved and the scan ends. After a full page the row number is 25,
                    // which is not below 25, so the next page is requested instead.
                    if (_modifiedDocVersionFilesRowNumber < _pageSize) {
                        LogEvent("GetNextDoc", "SaveModifiedDocBuffer()");
                        SetFailurePhase("Saving modified document batch");
                        SaveModifiedDocBuffer();
                        _completedAllTasks = true;
                        return false;
                    }

                    // LoadNextModifiedDocSet saves the finished page before replacing the buffer
                    // and resets the row number to -1, so the increment below selects row 0 of the
                    // new page.
                    if (LoadNextModifiedDocSet()) {
                        LogEvent("GetNextDoc", "LoadNextModifiedDocSet() succeeded");
                        _modifiedDocVersionFilesRowNumber++;
                        _currentDocumentVersionFile = _modifiedDocVersionFilesBuffer[_modifiedDocVersionFilesRowNumber];
                        SetFailurePhase("Preparing document for dtSearch");
                        SetDataSourceForCurrentDocumentVersionFile();
                        return true;
                    }
                }

                // If the last document still carries a dtSearch error when input ends, that error
                // is logged, with the text "no exception" because nothing was thrown.
                if (this.WasDocError)
                    this.LogDtSearchError("GetNextDoc try", "no exception");

                _completedAllTasks = true;
                return false;
            }
            catch (Exception ex) {
                // Exceptions are recorded and logged but not rethrown; returning false ends the
                // dtSearch pass while CompletedAllTasks stays false.
                RecordFailure(ex);

                // The dtSearch log is chosen when the base class flagged a document error;
                // otherwise the application error log is used.
                if (this.WasDocError)
                    this.TryLogDtSearchError("GetNextDoc catch", ex);
                else
                    this.TryLogCCError("GetNextDoc catch", ex);

                return false;
            }
        }

        /// <summary>
        /// Writes an error entry with dtSearch's DocError text. When a current file is set, it adds
        /// the catalog, document type, document id and file name by walking the related records.
        /// Those lookups can throw, which is why the catch path in GetNextDoc goes through
        /// TryLogDtSearchError.
        /// </summary>
        void LogDtSearchError(string location, string exception) {
            if (_currentDocumentVersionFile != null) {
                LogHelper.Log(
                    string.Format("dtSearch Error: {0}; Location: {1}; Exception: {2}; Catalog {3}; DocType {4}; DocId: {5}; DocName: {6}"
                        , this.DocError.Trim()
                        , location
                        , exception
                        , _currentDocumentVersionFile.UpToDocumentVersion.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name
                        , _currentDocumentVersionFile.UpToDocumentVersion.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.Name
                        , _currentDocumentVersionFile.UpToDocumentVersion.DocumentId.Value.ToString()
                        , _currentDocumentVersionFile.DocName)
                    , System.Diagnostics.TraceEventType.Error, "Catalog Service");
            } else {
                LogHelper.Log(
                    string.Format("dtSearch Error: {0}; Location: {1}; Exception: {2}"
                        , this.DocError.Trim()
                        , location
                        , exception)
                    , System.Diagnostics.TraceEventType.Error, "Catalog Service");
            }
        }

        /// <summary>
        /// Same layout as LogDtSearchError without the dtSearch DocError text, used for errors
        /// raised by this class or the business objects.
        /// </summary>
        void LogCCError(string location, string exception) {
            if (_currentDocumentVersionFile != null) {
                LogHelper.Log(
                    string.Format("CC Error: Location: {0}; Exception: {1}; Catalog {2}; DocType {3}; DocId: {4}; DocName: {5}"
                        , location
                        , exception
                        , _currentDocumentVersionFile.UpToDocumentVersion.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name
                        , _currentDocumentVersionFile.UpToDocumentVersion.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.Name
                        , _currentDocumentVersionFile.UpToDocumentVersion.DocumentId.Value.ToString()
                        , _currentDocumentVersionFile.DocName)
                    , System.Diagnostics.TraceEventType.Error, "Catalog Service");
            } else {
                LogHelper.Log(
                    string.Format("CC Error: Location: {0}; Exception: {1}"
                        , location
                        , exception)
                    , System.Diagnostics.TraceEventType.Error, "Catalog Service");
            }
        }

        /// <summary>
        /// Verbose trace of each step of the cursor, written under the same source name as the
        /// error entries.
        /// </summary>
        void LogEvent(string location, string eventMessage) {
            LogHelper.Log(
                string.Format("Catalog Event: Location: {0}; Event: {1}"
                    , location
                    , eventMessage)
                , System.Diagnostics.TraceEventType.Verbose, "Catalog Service");
        }

        /// <summary>
        /// Fills the base class properties for _currentDocumentVersionFile, importing field values
        /// from the file itself when the document asks for it. Any exception is recorded and logged
        /// but not rethrown, so GetNextDoc still returns true for the document; only the
        /// processed-id set at the end misses it.
        /// </summary>
        void SetDataSourceForCurrentDocumentVersionFile() {
            try {
                SetFailurePhase("Resolving document path");
                string docPath;
                // Uses the path prefetched for this version when present and otherwise asks the
                // version for its path; a prefetched empty string counts as present.
                if (!_currentDocumentVersionFile.DocumentVersionId.HasValue || !_prefetchedDocPathsByVersionId.TryGetValue(_currentDocumentVersionFile.DocumentVersionId.Value, out docPath))
                    docPath = _currentDocumentVersionFile.UpToDocumentVersion.GetDocPath();

                LogEvent("SetDataSourceForCurrentDocumentVersionFile", string.Format("Prep doc info for dtSearch: {0}", docPath));

                SetFailurePhase("Preparing document metadata");
                Document document = _currentDocumentVersionFile.UpToDocumentVersion.UpToDocumentByDocumentId;

                DocCreatedDate = _currentDocumentVersionFile.UpToDocumentVersion.CreatedUtc;
                DocDisplayName = _currentDocumentVersionFile.BaseName;
                DocFields = "";
                // By default the file at DocName is indexed with no in-memory text or bytes; the
                // full-text branch below switches DocIsFile off.
                DocIsFile = true;
                DocModifiedDate = document.ModifiedUtc;
                DocName = docPath;
                DocText = "";
                HaveDocBytes = false;

                // Fields
                SetFailurePhase("Loading document fields");
                DocumentFieldCollection documentFields;
                // A prefetched collection can still carry a filter, so the filter is cleared
                // before the fields are read.
                if (_prefetchedDocFieldsByDocId.TryGetValue(document.Id.Value, out documentFields)) {
                    documentFields.Filter = "";
                } else {
                    documentFields = new DocumentFieldCollection();
                    documentFields.LoadByDocTypeIdAndDocId(document.DocTypeId.Value, document.Id.Value);
                }

                bool saveFields = false;
                // A pending import clears its own flag and sets the page-buffer save flag; only
                // search fields that are not line items are imported.
                if (document.ImportDocFieldData.Value == true) {
                    document.ImportDocFieldData = false;
                    _saveDocumentVersionBuffer = true;

                    SetFailurePhase("Loading document field definitions");
                    DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
                    docTypeFields.LoadByDocTypeIdAndFieldType(document.DocTypeId.Value, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
                    if (docTypeFields.Count > 0) {
                        FieldDoc fileFields = null;

                        try {
                            SetFailurePhase("Opening document for field import");

                            // Opens the document file through dtSearch to read embedded field
                            // values by field name; the finally block closes it even when the loop
                            // throws.
                            fileFields = FieldDoc.CreateInstance(docPath, true, null);

                            foreach (DocTypeField docTypeField in docTypeFields) {
                                SetFailurePhase("Importing document field data");

                                // Narrows the collection to the row for this field definition,
                                // with the column name and Guid text escaped for the DataView
                                // filter syntax.
                                documentFields.Filter = string.Format("{0} = '{1}'",
                                    BusinessObjects.SQLHelper.DataViewExpression.EscapeColumnName(DocumentField.ColumnNames.DocTypeFieldId),
                                    BusinessObjects.SQLHelper.DataViewExpression.EscapeStringValue(docTypeField.Id.Value.ToString()));

                                if (documentFields.Count > 0) {
                                    var docField = documentFields[0];
                                    try {
                                        // Multi-line definitions store the value as memo text,
                                        // others as index text. A failure for one field is
                                        // recorded and logged, and the loop moves on to the next
                                        // definition.
                                        if (docField.UpToDocTypeFieldByDocTypeFieldId.MultiLineText.Value) {
                                            docField.MemoFieldText = fileFields.GetFieldData(docTypeField.Name);
                                        }
                                        else {
                                            docField.IndexFieldText = fileFields.GetFieldData(docTypeField.Name);
                                        }
                                        saveFields = true;
                                    }
                                    catch (Exception ex) {
                                        RecordFailure(ex);
                                        this.TryLogCCError("SetDataSourceForCurrentDocumentVersionFile:ImportDocFieldData:Count>0 catch", ex);
                                    }
                                }
                                else {
                                    // Filter must be cleared before using documentField.AddNew();
                                    documentFields.Filter = "";

                                    DocumentField docField = null;

                                    try {
                                        docField = documentFields.AddNew();
                                        docField.DocTypeFieldId = docTypeField.Id.Value;
                                        docField.DocumentId = _currentDocumentVersionFile.UpToDocumentVersion.DocumentId.Value;

                                        var docFieldData = fileFields.GetFieldData(docTypeField.Name);
                                        if (docField.UpToDocTypeFieldByDocTypeFieldId.MultiLineText.Value) {
                                            docField.MemoFieldText = docFieldData;
                                        }
                                        else {
                                            docField.IndexFieldText = docFieldData;
                                        }

                                        // A new row is kept only when the file had a value; an
                                        // empty value detaches the row so the collection's Save
                                        // does not include it.
                                        if (!string.IsNullOrEmpty(docFieldData)) {
                                            saveFields = true;
                                        }
                                        else {
                                            documentFields.DetachEntity(docField);
                                        }
                                    }
                                    catch (Exception ex) {
                                        RecordFailure(ex);
                                        this.TryLogCCError("SetDataSourceForCurrentDocumentVersionFile:ImportDocFieldData:Count==0 catch", ex);
                                        // A half-built row is detached after a failure so it is
                                        // not saved with the other fields.
                                        TryDetachEntity(documentFields, docField);
                                    }
                                }
                            }
                        }
                        catch (Exception ex) {
                            RecordFailure(ex);
                            this.TryLogCCError("SetDataSourceForCurrentDocumentVersionFile:ImportDocFieldData catch", ex);
                        }
                        finally {
                            if (fileFields != null)
                                fileFields.Close(false);
                        }
                    }
                }

                // Clearing the filter before saving and before building DocFields makes both see
                // every field row, not just the last filtered one.
                documentFields.Filter = "";

                // Saves only when at least one value was imported, so documents without an import
                // cause no field write.
                if (saveFields) {
                    SetFailurePhase("Saving imported document fields");
                    documentFields.Save();
                }

                SetFailurePhase("Preparing searchable document fields");
                // The tab-delimited name and value string becomes the dtSearch field set for this
                // document.
                DocFields = document.GetFieldsAndValuesTabDelimitedForDtSearch(documentFields);

                SetFailurePhase("Reading document file size");
                // FileSize is updated only when the path exists on disk; for a missing file the
                // stored size is left as it was.
                if (System.IO.File.Exists(docPath)) {
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(docPath);
                    _currentDocumentVersionFile.FileSize = fileInfo.Length;
                }
                SetFailurePhase("Preparing document text");

                // When the file carries its own index text, dtSearch is given that stored text
                // instead of the file, which is why DocIsFile is set to false.
                if (_currentDocumentVersionFile.FullTextForIndex.Value) {
                    DocText = _currentDocumentVersionFile.DocumentVersionFullText.FullText;
                    DocIsFile = false;
                }
                else if (document.RequiresIndexing.Value && _ocrSettings.StoreOcrInDatabase) {
                    SetFailurePhase("Extracting document text");

                    FileConverter fileConverter = _admSE.GetFileConverter(docPath, DocFields);
                    fileConverter.Execute();
                    string fileText = fileConverter.OutputString;
                    // Strips server path details from the converter output before it is stored.
                    fileText = _admSE.RemoveServerPathInfoFromFileConverterOutput(document.UpToDocTypeByDocTypeId.CatalogId.Value,
                        fileText, docPath, false);
                    _currentDocumentVersionFile.DocumentVersionFullText.FullText = fileText;
                }

                LogEvent("SetDataSourceForCurrentDocumentVersionFile", string.Format("End prep doc info for dtSearch: {0}", docPath));

                // Reached only when no step above threw, so the set lists the documents whose
                // preparation finished; the HashSet ignores a duplicate id.
                if (_currentDocumentVersionFile.DocumentVersionId.HasValue)
                    _processedDocumentVersionIds.Add(_currentDocumentVersionFile.DocumentVersionId.Value);
            }
            catch (Exception ex) {
                RecordFailure(ex);
                this.TryLogCCError("SetDataSourceForCurrentDocumentVersionFile catch", ex);
            }
        }

        /// <summary>
        /// The first load of a page, counted as attempt 1.
        /// </summary>
        bool LoadNextModifiedDocSet() {
            return LoadNextModifiedDocSet(1);
        }

        /// <summary>
        /// Replaces the page buffer with the next modified files of the catalog and prefetches
        /// their related records. The request is always page 1 of size _pageSize;
        /// pageNumberForLogging only numbers the pages in the log. A failed load is retried while
        /// attemptNumber is at most _maxAttempts, so with 10 there are up to 11 loads before the
        /// failure is recorded and false is returned.
        /// </summary>
        bool LoadNextModifiedDocSet(int attemptNumber) {
            _modifiedDocVersionFilesRowNumber = -1;
            // Pending changes of the current page are saved before the buffer object is replaced.
            // This call sits outside the try, so a failing save propagates to the caller and is
            // not retried.
            SaveModifiedDocBuffer();
            _modifiedDocVersionFilesBuffer = new DocumentVersionFileCollection();

            try {
                // Only the first attempt advances the logged page number, so retries log the same
                // page.
                if (attemptNumber == 1)
                    pageNumberForLogging++;

                LogEvent("LoadNextModifiedDocSet try (attempt " + attemptNumber.ToString() + ")", string.Format("Begin Loading Next DocSet: Page {0}", pageNumberForLogging));

                SetFailurePhase("Loading next modified document batch");
                bool loaded = _modifiedDocVersionFilesBuffer.LoadByCatalogPaged(_catalogId, true, 1, _pageSize);
                PrefetchModifiedDocBufferRelations();

                LogEvent("LoadNextModifiedDocSet try (attempt " + attemptNumber.ToString() + ")", string.Format("End Loading Next DocSet: Page {0}; Loaded = {1}", pageNumberForLogging, loaded.ToString()));

                return loaded;
            }
            catch (Exception ex) {
                // The current file belonged to the discarded buffer, so it is cleared, and later
                // logs and failure info carry no document details from it.
                _currentDocumentVersionFile = null;

                if (attemptNumber <= _maxAttempts) {
                    this.TryLogCCError("LoadNextModifiedDocSet", ex);
                    return LoadNextModifiedDocSet(attemptNumber + 1);
                }
                RecordFailure(ex);
                this.TryLogCCError("LoadNextModifiedDocSet", ex);
                return false;
            }
        }

        /// <summary>
        /// Batch-loads the document versions of the buffered files and links each file to its
        /// version, then prefetches documents, paths and fields for them. Each call starts with
        /// empty prefetch maps, and a failure leaves them empty, so
        /// SetDataSourceForCurrentDocumentVersionFile falls back to loading per document.
        /// </summary>
        void PrefetchModifiedDocBufferRelations() {
            _prefetchedDocPathsByVersionId = new Dictionary<Guid, string>();
            _prefetchedDocFieldsByDocId = new Dictionary<Guid, DocumentFieldCollection>();

            if (_modifiedDocVersionFilesBuffer.Count < 1)
                return;

            try {
                var docVersionIds = new List<Guid>();
                var filesByVersionId = new Dictionary<Guid, DocumentVersionFile>();
                foreach (var docVersionFile in _modifiedDocVersionFilesBuffer) {
                    // Only the first file per version id is linked; files without a version id are
                    // left unlinked.
                    if (docVersionFile.DocumentVersionId.HasValue && !filesByVersionId.ContainsKey(docVersionFile.DocumentVersionId.Value)) {
                        filesByVersionId[docVersionFile.DocumentVersionId.Value] = docVersionFile;
                        docVersionIds.Add(docVersionFile.DocumentVersionId.Value);
                    }
                }

                var docVersions = new List<DocumentVersion>();
                foreach (var docVersion in DetachAll(DocumentVersionCollection.LoadByIdsBatch(docVersionIds))) {
                    if (docVersion.Id.HasValue) {
                        DocumentVersionFile docVersionFile;
                        if (filesByVersionId.TryGetValue(docVersion.Id.Value, out docVersionFile)) {
                            docVersionFile.UpToDocumentVersion = docVersion;
                            docVersions.Add(docVersion);
                        }
                    }
                }

                PrefetchRelatedDataForVersions(docVersions);
            }
            catch (Exception ex) {
                _prefetchedDocPathsByVersionId = new Dictionary<Guid, string>();
                _prefetchedDocFieldsByDocId = new Dictionary<Guid, DocumentFieldCollection>();
                this.TryLogCCError("PrefetchModifiedDocBufferRelations", ex);
            }
        }

        /// <summary>
        /// Loads the listed versions from the current index up to _pageSize further in one set of
        /// batched queries, stopping early at the end of the list. With 30 ids and a size of 25,
        /// index 0 loads indices 0 to 24 and sets the through-index to 25; index 25 then loads 25
        /// to 29. The maps are replaced, not merged, so they only hold the current window, and
        /// after a failure they stay empty and GetNextDoc loads versions one by one.
        /// </summary>
        void PrefetchSpecifiedDocVersionsWindow() {
            if (_specifiedDocVersionsIndex < _specifiedVersionsPrefetchedThroughIndex)
                return;

            _prefetchedSpecifiedVersionsById = new Dictionary<Guid, DocumentVersion>();
            _prefetchedDocPathsByVersionId = new Dictionary<Guid, string>();
            _prefetchedDocFieldsByDocId = new Dictionary<Guid, DocumentFieldCollection>();

            var startIndex = _specifiedDocVersionsIndex;
            var endIndex = System.Math.Min(startIndex + _pageSize, _specifiedDocVersionsToUpdate.Count);
            // Set before the queries, so a failed window is not retried for each index inside it.
            _specifiedVersionsPrefetchedThroughIndex = endIndex;

            try {
                var docVersionIds = new List<Guid>();
                for (int ndx = startIndex; ndx < endIndex; ndx++) {
                    // Duplicate ids in the list are queried once; both list positions find the
                    // same prefetched version.
                    if (!docVersionIds.Contains(_specifiedDocVersionsToUpdate[ndx]))
                        docVersionIds.Add(_specifiedDocVersionsToUpdate[ndx]);
                }

                var filesByVersionId = new Dictionary<Guid, DocumentVersionFile>();
                foreach (var docVersionFile in DetachAll(DocumentVersionFileCollection.LoadByDocumentVersionIdsBatch(docVersionIds))) {
                    if (docVersionFile.DocumentVersionId.HasValue && !filesByVersionId.ContainsKey(docVersionFile.DocumentVersionId.Value))
                        filesByVersionId[docVersionFile.DocumentVersionId.Value] = docVersionFile;
                }

                var docVersions = new List<DocumentVersion>();
                foreach (var docVersion in DetachAll(DocumentVersionCollection.LoadByIdsBatch(docVersionIds))) {
                    // Every loaded version goes into the lookup, but only versions that have a
                    // file are linked to it and passed on for path and field prefetching.
                    if (docVersion.Id.HasValue && !_prefetchedSpecifiedVersionsById.ContainsKey(docVersion.Id.Value)) {
                        _prefetchedSpecifiedVersionsById[docVersion.Id.Value] = docVersion;

                        DocumentVersionFile docVersionFile;
                        if (filesByVersionId.TryGetValue(docVersion.Id.Value, out docVersionFile)) {
                            // Links are set in both directions between the version and its file.
                            docVersion.SetPreloadedDocumentVersionFile(docVersionFile);
                            docVersionFile.UpToDocumentVersion = docVersion;
                            docVersions.Add(docVersion);
                        }
                    }
                }

                PrefetchRelatedDataForVersions(docVersions);
            }
            catch (Exception ex) {
                _prefetchedSpecifiedVersionsById = new Dictionary<Guid, DocumentVersion>();
                _prefetchedDocPathsByVersionId = new Dictionary<Guid, string>();
                _prefetchedDocFieldsByDocId = new Dictionary<Guid, DocumentFieldCollection>();
                this.TryLogCCError("PrefetchSpecifiedDocVersionsWindow", ex);
            }
        }

        /// <summary>
        /// Given versions already loaded, batch-loads their documents, the paths of their major
        /// versions and their field rows, and adds the results to the prefetch maps the caller has
        /// just reset.
        /// </summary>
        void PrefetchRelatedDataForVersions(List<DocumentVersion> versions) {
            if (versions.Count < 1)
                return;

            var docIds = new List<Guid>();
            foreach (var docVersion in versions) {
                if (docVersion.DocumentId.HasValue && !docIds.Contains(docVersion.DocumentId.Value))
                    docIds.Add(docVersion.DocumentId.Value);
            }

            var documentsById = new Dictionary<Guid, Document>();
            foreach (var document in DetachAll(DocumentCollection.LoadByIdsBatch(docIds))) {
                if (document.Id.HasValue && !documentsById.ContainsKey(document.Id.Value))
                    documentsById[document.Id.Value] = document;
            }

            foreach (var docVersion in versions) {
                if (docVersion.DocumentId.HasValue) {
                    Document document;
                    if (documentsById.TryGetValue(docVersion.DocumentId.Value, out document))
                        docVersion.UpToDocumentByDocumentId = document;
                }
            }

            // Maps each document id and major number to the id of the x.0 version, built first
            // from the versions in hand; when two versions of a document share a major number,
            // AddMajorVersionToMap keeps the first.
            var majorIdByDocIdAndMajor = new Dictionary<Guid, Dictionary<int, Guid>>();
            foreach (var docVersion in versions)
                AddMajorVersionToMap(majorIdByDocIdAndMajor, docVersion);

            // A minor version such as 3.2 whose 3.0 is not among the loaded versions needs its
            // document's major versions loaded; each document is queued once.
            var docIdsForMajorFallback = new List<Guid>();
            foreach (var docVersion in versions) {
                if (docVersion.DocumentId.HasValue
                    && docVersion.VersionMinor.HasValue
                    && docVersion.VersionMajor.HasValue
                    && docVersion.VersionMinor.Value != 0
                    && (!majorIdByDocIdAndMajor.ContainsKey(docVersion.DocumentId.Value)
                        || !majorIdByDocIdAndMajor[docVersion.DocumentId.Value].ContainsKey(docVersion.VersionMajor.Value))
                    && !docIdsForMajorFallback.Contains(docVersion.DocumentId.Value))
                    docIdsForMajorFallback.Add(docVersion.DocumentId.Value);
            }

            if (docIdsForMajorFallback.Count > 0) {
                foreach (var majorDocVersion in DocumentVersionCollection.LoadMajorsByDocumentIdsBatch(docIdsForMajorFallback))
                    AddMajorVersionToMap(majorIdByDocIdAndMajor, majorDocVersion);
            }

            // Resolves each version to the version whose path is loaded for it: an x.0 version
            // maps to itself, and 3.2 maps to the id recorded for 3.0 of the same document. A
            // version that cannot be resolved gets no prefetched path, so
            // SetDataSourceForCurrentDocumentVersionFile calls GetDocPath for it.
            var versionIdByResolvedVersionId = new Dictionary<Guid, Guid>();
            var resolvedVersionIds = new List<Guid>();
            foreach (var docVersion in versions) {
                if (docVersion.Id.HasValue && docVersion.VersionMinor.HasValue) {
                    Guid resolvedVersionId;
                    if (docVersion.VersionMinor.Value == 0) {
                        resolvedVersionId = docVersion.Id.Value;
                    } else if (docVersion.DocumentId.HasValue && docVersion.VersionMajor.HasValue) {
                        Dictionary<int, Guid> majorIdByMajor;
                        if (!majorIdByDocIdAndMajor.TryGetValue(docVersion.DocumentId.Value, out majorIdByMajor)
                            || !majorIdByMajor.TryGetValue(docVersion.VersionMajor.Value, out resolvedVersionId)) {
                            continue;
                        }
                    } else {
                        continue;
                    }

                    versionIdByResolvedVersionId[docVersion.Id.Value] = resolvedVersionId;
                    if (!resolvedVersionIds.Contains(resolvedVersionId))
                        resolvedVersionIds.Add(resolvedVersionId);
                }
            }

            var pathByVersionId = new Dictionary<Guid, string>();
            // Only the first path row per version id is used.
            foreach (var docPath in DocumentPathCollection.LoadByDocumentVersionIdsBatch(resolvedVersionIds)) {
                if (docPath.DocumentVersionId.HasValue && !pathByVersionId.ContainsKey(docPath.DocumentVersionId.Value))
                    pathByVersionId[docPath.DocumentVersionId.Value] = docPath.DocPath;
            }

            foreach (var pair in versionIdByResolvedVersionId) {
                string docPath;
                // A resolved version without a path row is stored as an empty string rather than
                // left out.
                _prefetchedDocPathsByVersionId[pair.Key] = pathByVersionId.TryGetValue(pair.Value, out docPath) ? docPath : "";
            }

            var fieldCollection = DocumentFieldCollection.LoadByDocTypeIdAndDocIdBatch(docIds);
            // Every document gets a collection even when it has no field rows, so its empty
            // collection is found by the lookup and no per-document load follows.
            foreach (var docId in docIds)
                _prefetchedDocFieldsByDocId[docId] = new DocumentFieldCollection();

            // The rows are copied to a list first because the loop below detaches them from
            // fieldCollection, which would otherwise change the collection while it is enumerated.
            var fields = new List<DocumentField>();
            foreach (var field in fieldCollection)
                fields.Add(field);

            var fieldDefinitionIds = new List<Guid>();
            foreach (var field in fields) {
                if (field.DocTypeFieldId.HasValue)
                    fieldDefinitionIds.Add(field.DocTypeFieldId.Value);
            }

            // Definitions are batch-loaded and set on each field, so the MultiLineText checks
            // during import find the definition already set.
            var fieldDefinitionsById = DocTypeFieldCollection.LoadByIdsBatch(fieldDefinitionIds, 1000);
            foreach (var field in fields) {
                if (field.DocumentId.HasValue) {
                    DocumentFieldCollection docFields;
                    if (_prefetchedDocFieldsByDocId.TryGetValue(field.DocumentId.Value, out docFields)) {
                        if (field.DocTypeFieldId.HasValue) {
                            DocTypeField fieldDefinition;
                            if (fieldDefinitionsById.TryGetValue(field.DocTypeFieldId.Value, out fieldDefinition))
                                field.UpToDocTypeFieldByDocTypeFieldId = fieldDefinition;
                        }

                        // Each row moves from the batch collection into its document's own
                        // collection, so each document's collection holds only its own rows.
                        fieldCollection.DetachEntity(field);
                        docFields.AttachEntity(field);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the items out and then detaches them from the collection; the copy comes first
        /// because detaching inside the foreach would change the collection being enumerated. The
        /// two overloads below do the same for versions and version files.
        /// </summary>
        static List<Document> DetachAll(DocumentCollection collection) {
            var items = new List<Document>();
            foreach (var item in collection)
                items.Add(item);

            foreach (var item in items)
                collection.DetachEntity(item);

            return items;
        }

        static List<DocumentVersion> DetachAll(DocumentVersionCollection collection) {
            var items = new List<DocumentVersion>();
            foreach (var item in collection)
                items.Add(item);

            foreach (var item in items)
                collection.DetachEntity(item);

            return items;
        }

        static List<DocumentVersionFile> DetachAll(DocumentVersionFileCollection collection) {
            var items = new List<DocumentVersionFile>();
            foreach (var item in collection)
                items.Add(item);

            foreach (var item in items)
                collection.DetachEntity(item);

            return items;
        }

        /// <summary>
        /// Records only x.0 versions that have all ids and numbers present; the first version seen
        /// for a document and major number wins, and later ones are ignored.
        /// </summary>
        static void AddMajorVersionToMap(Dictionary<Guid, Dictionary<int, Guid>> majorIdByDocIdAndMajor, DocumentVersion docVersion) {
            if (docVersion.Id.HasValue
                && docVersion.DocumentId.HasValue
                && docVersion.VersionMajor.HasValue
                && docVersion.VersionMinor.HasValue
                && docVersion.VersionMinor.Value == 0) {
                Dictionary<int, Guid> majorIdByMajor;
                if (!majorIdByDocIdAndMajor.TryGetValue(docVersion.DocumentId.Value, out majorIdByMajor)) {
                    majorIdByMajor = new Dictionary<int, Guid>();
                    majorIdByDocIdAndMajor[docVersion.DocumentId.Value] = majorIdByMajor;
                }

                if (!majorIdByMajor.ContainsKey(docVersion.VersionMajor.Value))
                    majorIdByMajor[docVersion.VersionMajor.Value] = docVersion.Id.Value;
            }
        }

        /// <summary>
        /// Marks the source as failed and tries to capture what was happening. Capture errors are
        /// swallowed, so reporting a failure from a catch block never raises a second exception.
        /// </summary>
        void RecordFailure(Exception ex) {
            _hasError = true;
            TryCaptureFailureInfo(ex);
        }

        void TryCaptureFailureInfo(Exception ex) {
            try {
                CaptureFailureInfo(ex);
            } catch {
            }
        }

        /// <summary>
        /// The phase text set just before each step is what a later failure reports.
        /// </summary>
        void SetFailurePhase(string phase) {
            _currentFailurePhase = phase;
        }

        /// <summary>
        /// Snapshot of the last phase, the exception type, whether memory ran out anywhere in the
        /// exception chain, and the current document id if it can be read.
        /// </summary>
        void CaptureFailureInfo(Exception ex) {
            LastFailureInfo = new CatalogDataSourceFailureInfo(
                _currentFailurePhase,
                GetExceptionTypeName(ex),
                IsOutOfMemoryException(ex),
                TryGetCurrentDocumentId());
        }

        /// <summary>
        /// Reports OutOfMemoryException when one appears anywhere in the inner-exception chain, so
        /// an InvalidOperationException wrapping one is reported as OutOfMemoryException. Otherwise
        /// it reports the outer type name, or "Unknown" for null.
        /// </summary>
        static string GetExceptionTypeName(Exception ex) {
            if (IsOutOfMemoryException(ex))
                return typeof(OutOfMemoryException).Name;

            if (ex != null)
                return ex.GetType().Name;

            return "Unknown";
        }

        /// <summary>
        /// Walks the InnerException chain from the outer exception; null returns false.
        /// </summary>
        static bool IsOutOfMemoryException(Exception ex) {
            while (ex != null) {
                if (ex is OutOfMemoryException)
                    return true;
                ex = ex.InnerException;
            }

            return false;
        }

        /// <summary>
        /// Logging wrappers used in catch blocks: a null exception becomes a fixed message, and any
        /// exception from building the log entry is swallowed.
        /// </summary>
        void TryLogDtSearchError(string location, Exception ex) {
            try {
                LogDtSearchError(location, ex == null ? "Exception details unavailable." : ex.Message);
            } catch {
            }
        }

        void TryLogCCError(string location, Exception ex) {
            try {
                LogCCError(location, ex == null ? "Exception details unavailable." : ex.Message);
            } catch {
            }
        }

        /// <summary>
        /// Detaches a partly built field row, ignoring nulls and any error from the detach.
        /// </summary>
        void TryDetachEntity(DocumentFieldCollection docFields, DocumentField documentField) {
            try {
                if (docFields != null && documentField != null)
                    docFields.DetachEntity(documentField);
            } catch {
            }
        }

        /// <summary>
        /// Reads the document id through the current file's version, returning null when any link
        /// is missing or reading it throws.
        /// </summary>
        Guid? TryGetCurrentDocumentId() {
            try {
                if (_currentDocumentVersionFile != null
                    && _currentDocumentVersionFile.UpToDocumentVersion != null
                    && _currentDocumentVersionFile.UpToDocumentVersion.DocumentId.HasValue)
                    return _currentDocumentVersionFile.UpToDocumentVersion.DocumentId.Value;
            } catch {
            }

            return null;
        }

        /// <summary>
        /// Saves the whole page buffer once when any document in it was changed. The flag is
        /// cleared before Save, so a failing save is not repeated by later calls.
        /// </summary>
        void SaveModifiedDocBuffer() {
            if (_saveDocumentVersionBuffer) {
                LogEvent("SaveModifiedDocBuffer", "Begin Saving Current DocSet");
                _saveDocumentVersionBuffer = false;
                _modifiedDocVersionFilesBuffer.Save();
                LogEvent("SaveModifiedDocBuffer", "End Saving Current DocSet");
            }
        }

        Guid _catalogId = Guid.Empty;
        /// <summary>
        /// Size of both the modified-file pages and the listed-version windows, and the threshold
        /// GetNextDoc uses to decide that a short page was the last.
        /// </summary>
        readonly int _pageSize = 25;
        /// <summary>
        /// Retry limit for loading a page; attempts up to this number are retried, giving at most
        /// one more load than this value.
        /// </summary>
        readonly int _maxAttempts = 10;
        bool _updateModifiedDocVersions;
        readonly bool _restrictListedVersionsToCatalog;
        /// <summary>
        /// Set when a row of the page buffer changed and must be written by SaveModifiedDocBuffer.
        /// </summary>
        bool _saveDocumentVersionBuffer;
        DocumentVersionFileCollection _modifiedDocVersionFilesBuffer = new DocumentVersionFileCollection();
        /// <summary>
        /// Position in the page buffer; -1 means no row of the current page has been returned yet.
        /// </summary>
        int _modifiedDocVersionFilesRowNumber = -1;
        bool _hasError;
        bool _completedAllTasks;
        string _currentFailurePhase = "Initializing catalog data source";
        List<Guid> _specifiedDocVersionsToUpdate = new List<Guid>();
        int _specifiedDocVersionsIndex = -1;
        /// <summary>
        /// Exclusive end of the current window; GetNextDoc prefetches again once its index reaches
        /// this value.
        /// </summary>
        int _specifiedVersionsPrefetchedThroughIndex;
        /// <summary>
        /// Path and field maps filled for the current window or page; both are rebuilt whenever a
        /// window or page is loaded.
        /// </summary>
        Dictionary<Guid, string> _prefetchedDocPathsByVersionId = new Dictionary<Guid, string>();
        Dictionary<Guid, DocumentFieldCollection> _prefetchedDocFieldsByDocId = new Dictionary<Guid, DocumentFieldCollection>();
        /// <summary>
        /// Holds the listed versions of the current window only.
        /// </summary>
        Dictionary<Guid, DocumentVersion> _prefetchedSpecifiedVersionsById = new Dictionary<Guid, DocumentVersion>();
        /// <summary>
        /// Ids of versions whose preparation finished, without duplicates.
        /// </summary>
        readonly HashSet<Guid> _processedDocumentVersionIds = new HashSet<Guid>();
        int pageNumberForLogging;

        /// <summary>
        /// Read when deciding whether to extract and store OCR text for a document that still
        /// requires indexing.
        /// </summary>
        OcrSettings _ocrSettings = new OcrSettings();

        DocumentVersionFile _currentDocumentVersionFile;

        /// <summary>
        /// Supplies the file converter and the path-stripping step used when text is extracted.
        /// </summary>
        Engine _admSE;
    }
}
