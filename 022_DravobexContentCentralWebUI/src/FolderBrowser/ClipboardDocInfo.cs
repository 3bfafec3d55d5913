namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The documents put on the session clipboard by a copy or cut, read back by the paste.
    /// Stored in session, so it stays serializable.
    /// </summary>
    [Serializable]
    public class ClipboardDocInfo
    {
        public bool IsCut;
        public List<DocInfo> Docs;

        public ClipboardDocInfo()
        {
        }

        public ClipboardDocInfo(bool isCut, List<DocInfo> docs)
        {
            this.IsCut = isCut;
            this.Docs = docs;
        }
    }
}
