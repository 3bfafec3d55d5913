// Stand-in for the dtSearch Engine enumerations: only the members the callers name. Values are this stand-in's own;
// the numbers callers use directly (error 13 = timeout, 122 = stopped at a limit, report format 202 = plain text,
// search flag 0x1000 = punctuation as whitespace) keep the meaning the callers give them.
using System;

namespace dtSearch.Engine
{
    [Flags]
    public enum SearchFlags
    {
        dtsSearchTypeAllWords = 0x1,
        dtsSearchStemming = 0x2,
        dtsSearchDelayDocInfo = 0x4,
        dtsSearchNoSort = 0x8,
        dtsSearchNoFuzzySearchLimit = 0x10,
        dtsSearchSynonymsReplaceProhibitExpansion = 0x20,
        dtsSearchSelectMostRecent = 0x40,
        dtsSearchWantHitsArray = 0x80,
        dtsSearchWantHitsByWord = 0x100,
        dtsSearchWantHitDetails = 0x200,
        dtsSearchReturnFilenameArray = 0x400,
        dtsSearchComputeNear = 0x800,
        // 0x1000: punctuation acts as whitespace (the tokenizer here always does so).
        dtsSearchReturnDocIDs = 0x2000,
        dtsSearchNoResults = 0x4000,
        dtsSearchAutoTermWeight = 0x8000,
        dtsSearchFastSearchFilterOnly = 0x200000
    }

    [Flags]
    public enum IndexingFlags
    {
        dtsAlwaysAdd = 0x1
    }

    /// <summary>Job error codes; 0 (default) means no error.</summary>
    public enum ErrorCodes
    {
        AccessCachedDoc = 1,
        AccessDirectory = 2,
        AccessDenied = 3,
        AccessFile = 4,
        AccessIndex = 5,
        BadRequest = 6,
        ConnectFailed = 7,
        DiskFull = 8,
        FileCorrupt = 9,
        FileEncrypted = 10,
        IndexFull = 11,
        IndexingError = 12,
        Timeout = 13,
        IndexWrongVersion = 14,
        MaxWords = 15,
        NoFilesRetrieved = 16,
        OpenTemp = 17,
        RequestTooLong = 18,
        WorkDirFail = 19,
        SearchLimitReached = 122
    }

    public enum IndexingStep
    {
        none,
        begin,
        checking_files,
        reading_files,
        storing_words,
        merging,
        merging_indexes,
        compressing,
        creating_index,
        verifying_index,
        done
    }

    public enum AbortValue
    {
        Continue = 0,
        CancelImmediately = 2
    }

    [Flags]
    public enum OutputFormats
    {
        Source = 0x1,
        HTML = 0x2,
        PDFInOutside = 0x4,
        WordPD = 0x8,
        ASCII = 202
    }

    [Flags]
    public enum ConvertFlags
    {
        RetainHTMLRenditions = 0x1
    }

    [Flags]
    public enum TextFlags
    {
        MakeHitTables = 0x1
    }

    [Flags]
    public enum FieldFlags
    {
        UnicodeFacetCompression = 0x1
    }

    public enum HyphenSettings
    {
        IndexAndWord = 1
    }

    public enum BinaryFilesSettings
    {
        FilterAsTextAll = 1
    }

    [Flags]
    public enum UnicodeFilterFlags
    {
        ConvertToTextOnly = 0x1
    }
}
