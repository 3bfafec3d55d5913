// Stand-in for dtSearch.Engine.DataSource: documents handed to an IndexJob one at a time by the application.
using System;

namespace dtSearch.Engine
{
    public abstract class DataSource
    {
        protected DataSource()
        {
            DocError = string.Empty;
        }

        /// <summary>The document's name, stored in the index; the file path when DocIsFile.</summary>
        public string DocName { get; set; }
        public string DocDisplayName { get; set; }
        /// <summary>The document's text, used when DocIsFile is false.</summary>
        public string DocText { get; set; }
        /// <summary>Tab-delimited field names and values.</summary>
        public string DocFields { get; set; }
        /// <summary>True: the text is read from the file DocName.</summary>
        public bool DocIsFile { get; set; }
        public DateTime? DocModifiedDate { get; set; }
        public DateTime? DocCreatedDate { get; set; }
        public bool HaveDocBytes { get; set; }
        /// <summary>The type the engine found the last document to be.</summary>
        public int DocTypeId { get; set; }
        /// <summary>Whether the engine failed on the last document, and why.</summary>
        public bool WasDocError { get; private set; }
        public string DocError { get; private set; }

        public abstract bool Rewind();
        public abstract bool GetNextDoc();

        internal void SetDocResult(string error)
        {
            WasDocError = error != null;
            DocError = error ?? string.Empty;
        }
    }
}
