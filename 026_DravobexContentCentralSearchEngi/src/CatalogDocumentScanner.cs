/*
 * Walks every folder linked to a catalog, recursing into subfolders after each folder's files. It
 * keeps only files whose name and full path pass wildcard include and exclude patterns, and adds
 * any file whose path has no existing document as a new document in the catalog. New documents
 * collect in a pending collection that is saved in batches; after each save, thumbnails, workflow
 * capture commands and optional secondary copies are made for that batch. Scan is the entry point
 * because it reads the license edition and builds the regexes that the folder walk uses. An
 * optional callback, polled at most once a second, can stop the walk.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

using dtSearch.Engine;
namespace Dravobex.ContentCentral.SearchEngine
{
    public class CatalogDocumentScanner
    {
        public delegate bool AbortScanningDelegate();

        Catalog                 _catalog;
        /// <summary>
        /// Pending batch. It is replaced after each flush, so the post-save steps only see
        /// documents from the batch just saved.
        /// </summary>
        DocumentCollection      _docsToAdd          = new DocumentCollection();
        bool                    _abortScanning;
        /// <summary>
        /// Time of the last abort poll. CheckForAbort uses it to limit callback calls.
        /// </summary>
        DateTime                _lastCheckForAbort  = DateTime.Now;
        /// <summary>
        /// Flush threshold checked after every file, so 120 new files give two flushes of 50 in
        /// ProcessDocument and a final flush of 20 in Scan.
        /// </summary>
        int                     _docsToAddSize      = 50;
        bool                    _copyToDocumentSecondary;

        ContentCentralEdition   ccEdition;

        Regex                   _rxFileNameInclude;
        Regex                   _rxFileNameExclude;
        Regex                   _rxFilePathInclude;
        Regex                   _rxFilePathExclude;

        /// <summary>
        /// Matches one regex metacharacter. '*' and '?' are not in the set, so they reach the
        /// wildcard conversion unescaped.
        /// </summary>
        Regex                   _rxEscapeChars;

        public AbortScanningDelegate AbortScanningCallack;

        internal CatalogDocumentScanner(Catalog catalog)
        {
            // Read once per scanner, so a later settings change does not affect a running scan.
            _copyToDocumentSecondary = (new FolderSettings()).EnableDocumentSecondary;
            _catalog = catalog;
        }

        public void Scan()
        {
            UserLicense  license   = new UserLicense();
            // Kept for GenerateWorkflowServiceCommands, which passes it with every capture
            // command.
            ccEdition  = license.Edition;

            // Must run before ProcessFolder, because the four filter regexes stay null until this
            // call.
            ConstructFilters();

            CatalogFolderToCatalogCollection cffc = _catalog.CatalogFolderToCatalogCollectionByCatalogId;
            foreach (CatalogFolderToCatalog catalogFolder in cffc)
            {
                ProcessFolder(catalogFolder.Folder);
                // An abort returns here, so the final flush below does not run and the partial
                // batch is not saved.
                if (_abortScanning) { return; }
            }

            if (_docsToAdd.Count > 0)
            {
                _docsToAdd.Save();
                GenerateThumbnails();
                GenerateWorkflowServiceCommands();
                CopyToDocumentSecondary();
                _docsToAdd = new DocumentCollection();
            }
        }

        void ProcessFolder(string folder)
        {
            string[] fileList = new string[0];
            try
            { fileList = Directory.GetFiles(folder); }
            catch {}

            bool passesFileFilter;

            foreach (string f in fileList)
            {
                _abortScanning = CheckForAbort();
                if (_abortScanning) { return; }

                string file = f;
                string fileName = Path.GetFileName(f);

                passesFileFilter = true;

                // Exclusions are tested first. A file passes only if both include patterns match
                // and neither exclude pattern matches.
                if (_rxFileNameExclude.IsMatch(fileName))
                {
                    passesFileFilter = false;
                }
                else if (!_rxFileNameInclude.IsMatch(fileName))
                {
                    passesFileFilter = false;
                }
                else if (_rxFilePathExclude.IsMatch(file))
                {
                    passesFileFilter = false;
                }
                else if (!_rxFilePathInclude.IsMatch(file))
                {
                    passesFileFilter = false;
                }

                if (passesFileFilter)
                {
                    ProcessDocument(f);
                }
            }

            string[] folderList = new string[0];
            try
            { folderList = Directory.GetDirectories(folder); }
            catch {}

            foreach (string f in folderList)
            {
                _abortScanning = CheckForAbort();
                // Depth-first recursion. An abort stops the current level, and each caller stops
                // too because it checks the shared flag.
                if (_abortScanning) { return; }

                ProcessFolder(f);
            }
        }

        void ProcessDocument(string filePath)
        {
            string fileName = Path.GetFileName(filePath);
            Document doc = new Document();
            // A path that already loads as a document is skipped, but it still reaches the
            // batch-size check below.
            if (
                !doc.LoadByDocPath(filePath)
                )
            {
                doc = Document.AddDocToCatalog(
                    null
                    , _catalog.DefaultDocTypeId.Value
                    , fileName
                    , filePath
                    , true, null, null
                    );

                doc = _docsToAdd.AttachEntity(doc);
            }

            if (_docsToAdd.Count >= _docsToAddSize)
            {
                _docsToAdd.Save();
                GenerateThumbnails();
                GenerateWorkflowServiceCommands();
                CopyToDocumentSecondary();
                _docsToAdd = new DocumentCollection();
            }
        }

        void ConstructFilters()
        {
            char[] escChars = { '.', '$', '^', '{', '[', '(', '|', ')', '+', '\\' };

            StringBuilder escaped = new StringBuilder();
            // Builds a character class with each listed character escaped. Inside the class the
            // parentheses are literal, so it matches any one of those characters.
            escaped.Append(@"[(");
            foreach (Char c in escChars)
            {
                escaped.AppendFormat(@"\{0}", c);
            }
            escaped.Append(@")]");
            _rxEscapeChars = new Regex(escaped.ToString(), RegexOptions.IgnoreCase);

            string fileNameFilter;
            string filePathFilter;

            ConstructFiltersHelper(_catalog.IncludeFilters, out fileNameFilter, out filePathFilter);
            // "[\w\W]" matches any character, so an empty include list accepts every non-empty
            // name or path.
            if (fileNameFilter.Length < 1) { fileNameFilter = "[\\w\\W]"; }
            if (filePathFilter.Length < 1) { filePathFilter = "[\\w\\W]"; }
            _rxFileNameInclude = new Regex(fileNameFilter, RegexOptions.IgnoreCase);
            _rxFilePathInclude = new Regex(filePathFilter, RegexOptions.IgnoreCase);

            ConstructFiltersHelper(_catalog.ExcludeFilters, out fileNameFilter, out filePathFilter);
            // "[^\w\W]" can match nothing, so an empty exclude list rejects nothing.
            if (fileNameFilter.Length < 1) { fileNameFilter = "[^\\w\\W]"; }
            if (filePathFilter.Length < 1) { filePathFilter = "[^\\w\\W]"; }
            _rxFileNameExclude = new Regex(fileNameFilter, RegexOptions.IgnoreCase);
            _rxFilePathExclude = new Regex(filePathFilter, RegexOptions.IgnoreCase);
        }

        void ConstructFiltersHelper(string catalogFilter, out string fileNameFilter, out string filePathFilter)
        {
            StringBuilder fileNames = new StringBuilder();
            StringBuilder filePaths = new StringBuilder();

            StringCollection terms = Server.Tokenize(catalogFilter);
            foreach (string t in terms)
            {
                string term = t;
                if (String.IsNullOrEmpty(term)) { continue; }

                term = term.Trim();
                if (term.Length < 1) { continue; }

                bool isFilePath = false;
                // A term containing a slash or backslash is matched against the full path; any
                // other term is matched against the file name only.
                if (term.IndexOfAny(@"\/".ToCharArray()) > -1) { isFilePath = true; }

                // "$&" puts a backslash before each matched metacharacter, so "a.txt" becomes
                // "a\.txt".
                term = _rxEscapeChars.Replace(t, @"\$&");
                if (isFilePath)
                {
                    // Each term becomes an anchored alternative. For example, "*.pdf" then
                    // "a?.txt" give "(^*\.pdf$)|(^a?\.txt$)" here, which the replacements below
                    // turn into "(^.*\.pdf$)|(^a.\.txt$)".
                    filePaths.AppendFormat(
                        @"{0}(^{1}$)",
                        filePaths.Length > 0 ? "|" : "",
                        term
                        );
                }
                else
                {
                    fileNames.AppendFormat(
                        @"{0}(^{1}$)",
                        fileNames.Length > 0 ? "|" : "",
                        term
                        );
                }
            }

            // This runs after escaping, so the '.' inserted for '*' and '?' acts as a regex
            // wildcard.
            fileNames.Replace("*", ".*");
            fileNames.Replace("?", ".");
            filePaths.Replace("*", ".*");
            filePaths.Replace("?", ".");

            fileNameFilter = fileNames.ToString();
            filePathFilter = filePaths.ToString();
        }

        bool CheckForAbort()
        {
            // With no callback set, the scan is never stopped.
            if (AbortScanningCallack == null) { return false; }
            // A call less than one second after the last poll returns false without calling the
            // callback, which limits how often it runs during a large walk.
            if ((DateTime.Now.Subtract(_lastCheckForAbort)).TotalSeconds < 1) { return false; }
            DateTime now = DateTime.Now;
            _lastCheckForAbort = now;
            return AbortScanningCallack();
        }

        void GenerateWorkflowServiceCommands()
        {
            // Sends one capture command per document in the batch just saved, with empty data,
            // lookup and related-entity maps.
            foreach (Document doc in _docsToAdd)
            {
                WorkflowTrigger.CreateContentCaptureServiceCommand(
                    doc.Id.Value,
                    _catalog.Id.Value, // Catalog Id
                    doc.DocTypeId.Value,
                    WorkflowTrigger.TriggerType.CaptureSourceType.CatalogScanner, // Capture Source
                    doc.CurrentVersionMajor.NewVersionFile.BaseName, // Capture Source File Name
                    new Dictionary<Guid, string>(), // Data Fields
                    new Dictionary<Guid, Guid>(),   // Lookup Fields
                    new Dictionary<Guid, Guid>(),   // Related Entities
                    null, // Capture Agent
                    false, // Force Advance
                    ccEdition);
            }
        }

        void GenerateThumbnails()
        {
            foreach (Dravobex.ContentCentral.BusinessObjects.Document doc in _docsToAdd)
            {
                doc.CreateThumbnail(doc.CurrentVersionMajor.GetDocPath());
            }
        }

        void CopyToDocumentSecondary()
        {
            if (!_copyToDocumentSecondary)
            {
                return;
            }

            // Any exception stops the copies for the rest of this batch silently, and the scan
            // carries on.
            try
            {
                foreach (Dravobex.ContentCentral.BusinessObjects.Document doc in _docsToAdd)
                {
                    string sourcePath = Dravobex.ContentCentral.BusinessObjects.Document.GetDocPathByDocId((Guid)doc.Id);

                    // Documents whose stored path is null or empty are skipped.
                    if (sourcePath != null && sourcePath != "")
                    {
                        Dravobex.ContentCentral.BusinessObjects.Document.CopyToDocumentSecondary(sourcePath, doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath, doc.CurrentVersionMajor.DocumentVersionFile.BaseName, (Guid)doc.Id);
                    }
                }
            }
            catch {}
        }
    }
}
