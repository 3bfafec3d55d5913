/*
 * Configures and hands out dtSearch engine objects for the content catalog: index jobs, a search
 * job, word-list builders and file converters, plus localized text for indexing steps and job
 * errors. A static constructor first loads the bundled native dtSearch library from a bin folder
 * under the application base or from the assembly's folder. Each instance constructor then sets
 * and saves the engine options. Index jobs are built either from folders with filters or from a
 * CatalogDataSource, and both decide whether to create the index by probing it with
 * DoesCatalogExist. Two further helpers strip server paths from converter output and detect
 * Boolean queries.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.SearchEngine.ResourceFiles;
using EntitySpaces.Core;
using dtSearch.Engine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.SearchEngine
{
    public class Engine
    {
        /// <summary>
        /// Win32 LOAD_WITH_ALTERED_SEARCH_PATH flag: dependencies of the loaded DLL are looked up
        /// in that DLL's own folder rather than the executable's folder.
        /// </summary>
        private const uint LoadWithAlteredSearchPath = 0x00000008;

        /// <summary>
        /// Public and read-only; SetOptions copies it into the engine options each time an Engine
        /// is constructed.
        /// </summary>
        public static readonly string BinaryFilterTextChars = "\x20\x21\x22\x23\x24\x25\x26\x27\x28\x29\x2A\x2B\x2C\x2D\x2E\x2F\x30\x31\x32\x33\x34\x35\x36\x37\x38\x39\x3A\x3B\x3C\x3D\x3E\x3F\x40\x41\x42\x43\x44\x45\x46\x47\x48\x49\x4A\x4B\x4C\x4D\x4E\x4F\x50\x51\x52\x53\x54\x55\x56\x57\x58\x59\x5A\x5B\x5C\x5D\x5E\x5F\x60\x61\x62\x63\x64\x65\x66\x67\x68\x69\x6A\x6B\x6C\x6D\x6E\x6F\x70\x71\x72\x73\x74\x75\x76\x77\x78\x79\x7A";

        /// <summary>
        /// Options built and saved by SetOptions; no other member of this class reads it after
        /// construction.
        /// </summary>
        private Options dtOptions;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibraryEx(string fileName, IntPtr file, uint flags);

        /// <summary>
        /// Runs once before the first use of Engine, so the native library is already in memory
        /// before any dtSearch wrapper call needs it. An exception thrown here surfaces as a
        /// TypeInitializationException on every later use of the type.
        /// </summary>
        static Engine()
        {
            LoadBundledNativeEngine();
        }

        private static void LoadBundledNativeEngine()
        {
            // The process bitness picks the matching native build, since a 64-bit process cannot
            // load a 32-bit DLL and vice versa.
            var nativeLibraryName = Environment.Is64BitProcess ? "dtengine64.dll" : "dten600.dll";
            // Two places are tried in order: a bin subfolder under the application base directory,
            // then the folder holding this assembly. A null base or location becomes an empty
            // string, which leaves a bare file name as the candidate.
            var candidatePaths = new[]
            {
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory ?? string.Empty, "bin", nativeLibraryName),
                Path.Combine(Path.GetDirectoryName(typeof(Engine).Assembly.Location) ?? string.Empty, nativeLibraryName)
            };

            // Distinct drops the second path when both match ignoring case, so the same file is
            // not tried twice. If no candidate exists, the method returns quietly without loading
            // anything.
            foreach (var candidatePath in candidatePaths.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                if (!File.Exists(candidatePath))
                    continue;

                // The first existing file wins, and the loop stops there even if a later candidate
                // also exists.
                var module = LoadLibraryEx(candidatePath, IntPtr.Zero, LoadWithAlteredSearchPath);
                if (module == IntPtr.Zero)
                {
                    // SetLastError on the import lets GetLastWin32Error report the Windows reason
                    // for the failed load.
                    throw new Win32Exception(Marshal.GetLastWin32Error(),
                        "The bundled dtSearch native engine could not be loaded: " + candidatePath);
                }

                return;
            }
        }

        public Engine()
        {
            SetOptions();
        }

        public Engine(string synonymCharacter)
        {
            SetOptions(synonymCharacter);
        }

        private void SetOptions()
        {
            SetOptions(null);
        }

        /// <summary>
        /// A null or empty synonym character keeps the engine's default.
        /// </summary>
        private void SetOptions(string synonymCharacter)
        {
            dtOptions = new Options();
            dtOptions.AlphabetFile = @"English.abc";

            // Binary files are filtered as text, and BinaryFilterTextChars decides which bytes
            // count as text.
            dtOptions.BinaryFiles = BinaryFilesSettings.FilterAsTextAll;

            //"non-control" characters
            dtOptions.BinaryFilterTextChars = BinaryFilterTextChars;

            dtOptions.FieldFlags |= FieldFlags.UnicodeFacetCompression;

            dtOptions.Hyphens = HyphenSettings.IndexAndWord;

            dtOptions.IndexNumbers = true;

            dtOptions.TextFlags |= TextFlags.MakeHitTables;

            dtOptions.UnicodeFilterFlags |= UnicodeFilterFlags.ConvertToTextOnly;

            if (!string.IsNullOrEmpty(synonymCharacter))
                dtOptions.SynonymChar = synonymCharacter;

            // Save hands the settings to the dtSearch engine; changes made to dtOptions after this
            // point do not take effect unless it is saved again.
            dtOptions.Save();
        }

        /// <summary>
        /// Probes the catalog by trying to open it with a WordListBuilder and closing it right
        /// away; the result is true only if the open succeeded. Each GetCatalogJob overload calls
        /// this to decide whether to create the index.
        /// </summary>
        public bool DoesCatalogExist(string PathToCatalog)
        {
            WordListBuilder wlb = new WordListBuilder();
            bool retVal = wlb.OpenIndex(PathToCatalog);
            wlb.CloseIndex();
            return retVal;
        }

        public IndexInfo GetCatalogInfo(string PathToCatalog)
        {
            return IndexJob.GetIndexInfo(PathToCatalog);
        }

        public CatalogDocumentScanner GetCatalogDocumentScanner(Catalog c)
        {
            return new CatalogDocumentScanner(c);
        }

        public CatalogDataSource GetCatalogDataSource(Guid catalogId,
                                                      bool updateModifiedDocs,
                                                      List<Guid> specificDocVersionsToUpdate)
        {
            return new CatalogDataSource(catalogId,
                                         updateModifiedDocs,
                                         specificDocVersionsToUpdate,
                                         this);
        }

        /// <summary>
        /// Builds an add job that reindexes only the listed document versions of one catalog. An
        /// empty catalog id, a blank path, a null list, an empty list or any Guid.Empty entry is
        /// rejected before anything touches the index.
        /// </summary>
        public IndexJob GetListedReindexJob(Guid catalogId,
                                            string indexPath,
                                            IEnumerable<Guid> documentVersionIds)
        {
            if (catalogId == Guid.Empty)
                throw new ArgumentException("A catalog is required.", "catalogId");
            if (string.IsNullOrWhiteSpace(indexPath))
                throw new ArgumentException("An index path is required.", "indexPath");
            if (documentVersionIds == null)
                throw new ArgumentNullException("documentVersionIds");

            // Duplicates are removed before validation, so {a, a} becomes one version, and the
            // Guid.Empty check runs on the deduplicated list.
            var distinctDocumentVersionIds = documentVersionIds.Distinct().ToList();
            if (distinctDocumentVersionIds.Count == 0 ||
                distinctDocumentVersionIds.Contains(Guid.Empty))
            {
                throw new ArgumentException(
                    "At least one valid document version is required.",
                    "documentVersionIds");
            }

            var cds = new CatalogDataSource(catalogId,
                                            false,
                                            distinctDocumentVersionIds,
                                            this,
                                            true);

            // Add is the only action requested: no clear, compress or verify. Because clear is
            // false, the index is created only when DoesCatalogExist finds none.
            var catalogJob = GetCatalogJob(true, false, false, false, indexPath, cds);

            // dtsAlwaysAdd makes the job add the listed versions even when the index already holds
            // them unchanged.
            catalogJob.IndexingFlags |= IndexingFlags.dtsAlwaysAdd;

            return catalogJob;
        }

        /// <summary>
        /// Folder-based job: dtSearch walks FoldersAndFilesToCatalog itself and applies the include
        /// and exclude filters.
        /// </summary>
        public IndexJob GetCatalogJob(bool CatalogAdd,
                                      bool CatalogClear,
                                      bool CatalogCompress,
                                      bool CatalogRemove,
                                      bool CatalogVerify,
                                      string IndexPath,
                                      StringCollection FoldersAndFilesToCatalog,
                                      StringCollection IncludeFilters,
                                      StringCollection ExcludeFilters)
        {
            IndexJob catalogJob = new IndexJob();

            var catalogAlreadyExists = DoesCatalogExist(IndexPath);

            //Action options
            bool actionCreate = (CatalogClear || (CatalogAdd && !catalogAlreadyExists));
            // Create is set when clearing, or when adding to an index that does not exist yet. Add
            // with a missing index gives true, add with an existing index gives false so documents
            // are appended, and clear always gives true.
            catalogJob.ActionAdd = CatalogAdd;
            catalogJob.ActionCompress = CatalogCompress;
            catalogJob.ActionCreate = actionCreate;
            catalogJob.ActionRemoveDeleted = CatalogRemove;
            catalogJob.ActionVerify = CatalogVerify;

            //Data options
            catalogJob.IndexPath = IndexPath;
            catalogJob.FoldersToIndex = FoldersAndFilesToCatalog;
            catalogJob.IncludeFilters = IncludeFilters;
            catalogJob.ExcludeFilters = ExcludeFilters;

            // A single "*" pattern makes every field a stored field. The index is built case- and
            // accent-insensitive, with absolute paths.
            catalogJob.StoredFields = Server.Tokenize("*");
            catalogJob.CreateAccentSensitive = false;
            catalogJob.CreateCaseSensitive = false;
            catalogJob.CreateRelativePaths = false;
            // Commits after every 1024 MB of indexed data, compared with 20 MB in the data-source
            // overload.
            catalogJob.AutoCommitIntervalMB = 1024;

            return catalogJob;
        }

        /// <summary>
        /// Data-source job: documents come from the CatalogDataSource instead of folders, and
        /// removal of deleted files is always off.
        /// </summary>
        public IndexJob GetCatalogJob(bool CatalogAdd,
                                      bool CatalogClear,
                                      bool CatalogCompress,
                                      bool CatalogVerify,
                                      string IndexPath,
                                      CatalogDataSource cds)
        {
            IndexJob catalogJob = new IndexJob();

            var catalogAlreadyExists = DoesCatalogExist(IndexPath);

            //Action options
            bool actionCreate = (CatalogClear || (CatalogAdd && !catalogAlreadyExists));
            catalogJob.ActionAdd = CatalogAdd;
            catalogJob.ActionCompress = CatalogCompress;
            catalogJob.ActionCreate = actionCreate;
            catalogJob.ActionRemoveDeleted = false;
            catalogJob.ActionVerify = CatalogVerify;

            //Data options
            catalogJob.IndexPath = IndexPath;
            catalogJob.DataSourceToIndex = cds;

            catalogJob.StoredFields = Server.Tokenize("*");
            catalogJob.CreateAccentSensitive = false;
            catalogJob.CreateCaseSensitive = false;
            catalogJob.CreateRelativePaths = false;
            // Commits after every 20 MB, so a long data-source run is saved to the index in small
            // steps.
            catalogJob.AutoCommitIntervalMB = 20;

            return catalogJob;
        }

        /// <summary>
        /// Returns a converter that is configured but not yet run; with OutputToString set, the
        /// result is read from the converter rather than from a file. Fields are given as one
        /// tab-delimited string.
        /// </summary>
        public FileConverter GetFileConverter(string docPath, string docFieldsTabDelimited)
        {
            FileConverter fc = new FileConverter();
            fc.Flags |= ConvertFlags.RetainHTMLRenditions;
            fc.InputFields = docFieldsTabDelimited;
            fc.InputFile = docPath;
            fc.OutputFormat = (OutputFormats.Source |
                               OutputFormats.HTML |
                               OutputFormats.ASCII |
                               OutputFormats.PDFInOutside |
                               OutputFormats.WordPD);
            fc.OutputToString = true;
            return fc;
        }

        /// <summary>
        /// Strips the server path from the last "Filename: " entry in converter output. With
        /// filePath C:\docs\a.txt the directory becomes C:\docs\. In "Filename: C:\docs\a.txt",
        /// removeFullPath true removes the label and the whole path, while false removes only
        /// C:\docs\, leaving "Filename: a.txt".
        /// </summary>
        public string RemoveServerPathInfoFromFileConverterOutput(
            Guid catalogId,
            string fileConverterOutput,
            string filePath,
            bool removeFullPath)
        {
            string pathInDb = Path.GetDirectoryName(filePath);

            // A trailing separator is added so the directory match cannot stop partway through a
            // folder name, and so the partial removal leaves a bare file name.
            if (!pathInDb.EndsWith(Path.DirectorySeparatorChar.ToString()))
                pathInDb += Path.DirectorySeparatorChar.ToString();

            string s = fileConverterOutput;
            string searchStr = "Filename: ";
            // Only the last label is handled, and it is matched ignoring case; earlier occurrences
            // stay untouched.
            int i = s.LastIndexOf(searchStr, StringComparison.InvariantCultureIgnoreCase);

            // The output must have room after the label for at least the directory text; shorter
            // output is returned unchanged.
            if (i > -1 && s.Length >= (i + searchStr.Length + pathInDb.Length))
            {
                // if filepath here
                var j = s.IndexOf(pathInDb, i, StringComparison.InvariantCultureIgnoreCase);

                // The directory is searched from the label onward, so it matches wherever it next
                // appears after the label.
                if (j > -1)
                {
                    if (removeFullPath)
                    {
                        // The length runs from the label to j plus the full path length, since
                        // filePath begins with its directory.
                        s = s.Remove(i, (j + filePath.Length) - i);
                    }
                    else
                    {
                        s = s.Remove(j, pathInDb.Length);
                    }
                }
            }

            return s;
        }

        public SearchJob GetSearchJob()
        {
            SearchJob sj = new SearchJob();

            return sj;
        }

        /// <summary>
        /// Returns an open builder, or null if the catalog cannot be opened; closing an open
        /// builder is left to the caller.
        /// </summary>
        public WordListBuilder GetWordListBuilder(string PathToCatalog)
        {
            WordListBuilder wlb = new WordListBuilder();
            if (wlb.OpenIndex(PathToCatalog))
                return wlb;

            return null;
        }

        public StringCollection Tokenize(string InputString)
        {
            return Server.Tokenize(InputString);
        }

        /// <summary>
        /// Maps each indexing step to its localized text; any value not listed yields an empty
        /// string rather than an exception.
        /// </summary>
        public string GetIndexStepDescription(IndexingStep step)
        {
            switch (step)
            {
                case IndexingStep.begin:
                    return LocalizedResources.SR_Engine_GetIndexingStepDescription_Begin;
                case IndexingStep.checking_files:
                    return LocalizedResources.SR_Engine_GetIndexingStepDescription_CheckingFiles;
                case IndexingStep.compressing:
                    return LocalizedResources.SR_Engine_GetIndexingStepDescription_Compressing;
                case IndexingStep.creating_index:
                    return LocalizedResources.SR_Engine_GetIndexingStepDescription_CreatingIndex;
                case IndexingStep.done:
                    return LocalizedResources.SR_Engine_GetIndexingStepDescription_Done;
                case IndexingStep.merging:
                    return LocalizedResources.SR_Engine_GetIndexingStepDescription_Merging;
                case IndexingStep.merging_indexes:
                    return LocalizedResources.SR_Engine_GetIndexingStepDescription_MergingIndexes;
                case IndexingStep.none:
                    return LocalizedResources.SR_Engine_GetIndexingStepDescription_None;
                case IndexingStep.reading_files:
                    return LocalizedResources.SR_Engine_GetIndexingStepDescription_ReadingFiles;
                case IndexingStep.storing_words:
                    return LocalizedResources.SR_Engine_GetIndexingStepDescription_StoringWords;
                case IndexingStep.verifying_index:
                    return LocalizedResources.SR_Engine_GetIndexingStepDescription_VerifyingIndex;

                default:
                    return "";
            }
        }

        /// <summary>
        /// Same mapping for job error codes: only the listed codes have text, and every other code
        /// returns an empty string.
        /// </summary>
        public string GetJobErrorDescription(ErrorCodes ErrorCode)
        {
            switch (ErrorCode)
            {
                case ErrorCodes.AccessCachedDoc:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_AccessCachedDoc;
                case ErrorCodes.AccessDirectory:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_AccessDirectory;
                case ErrorCodes.AccessDenied:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_AccessDenied;
                case ErrorCodes.AccessFile:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_AccessFile;
                case ErrorCodes.AccessIndex:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_AccessIndex;
                case ErrorCodes.BadRequest:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_BadRequest;
                case ErrorCodes.ConnectFailed:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_ConnectFailed;
                case ErrorCodes.DiskFull:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_DiskFull;
                case ErrorCodes.FileCorrupt:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_FileCorrupt;
                case ErrorCodes.FileEncrypted:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_FileEncrypted;
                case ErrorCodes.IndexFull:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_IndexFull;
                case ErrorCodes.IndexingError:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_IndexingError;
                case ErrorCodes.IndexWrongVersion:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_IndexWrongVersion;
                case ErrorCodes.MaxWords:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_MaxWords;
                case ErrorCodes.NoFilesRetrieved:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_NoFilesRetrieved;
                case ErrorCodes.OpenTemp:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_OpenTemp;
                case ErrorCodes.RequestTooLong:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_RequestTooLong;
                case ErrorCodes.SearchLimitReached:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_SearchLimitReached;
                case ErrorCodes.Timeout:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_Timeout;
                case ErrorCodes.WorkDirFail:
                    return LocalizedResources.SR_Engine_GetJobErrorDescription_WorkDirFail;

                default:
                    return "";
            }
        }

        /// <summary>
        /// Decides whether query text uses Boolean syntax. Quoted phrases are removed first, so
        /// operators inside quotes don't count: "cats and dogs" in quotes gives false, while cats
        /// and dogs unquoted gives true.
        /// </summary>
        public static bool IsBooleanSearch(string searchTerms)
        {
            var s = Regex.Replace(searchTerms, "\\\"[^\\\"]*\\\"", "", RegexOptions.IgnoreCase);

            // After lowercasing, operators must stand as whole words between whitespace or string
            // ends. So AND, xfirstword and w/5 match, but band, or w/ without digits, do not.
            var mc = Regex.Matches(s.ToLower(), "(^|\\s)(and|or|not|\\(|\\)|xlastword|xfirstword|w/\\d+)(\\s|$)");

            // Any parenthesis counts, even one touching a word such as (cats, which the whole-word
            // pattern would miss.
            return mc.Count > 0 || s.Contains("(") || s.Contains(")");
        }
    }
}
