// Stand-in for dtSearch.Engine.Options: process-wide engine settings; Save() makes them the ones jobs use.
namespace dtSearch.Engine
{
    public class Options
    {
        private static Options current = new Options();

        public Options()
        {
            BinaryFilterTextChars = string.Empty;
        }

        public string AlphabetFile { get; set; }
        public BinaryFilesSettings BinaryFiles { get; set; }
        /// <summary>Characters kept when a binary file is filtered as text.</summary>
        public string BinaryFilterTextChars { get; set; }
        public FieldFlags FieldFlags { get; set; }
        public HyphenSettings Hyphens { get; set; }
        public bool IndexNumbers { get; set; }
        public TextFlags TextFlags { get; set; }
        public UnicodeFilterFlags UnicodeFilterFlags { get; set; }
        public string SynonymChar { get; set; }

        public void Save()
        {
            current = (Options)MemberwiseClone();
        }

        internal static Options Current
        {
            get { return current; }
        }
    }
}
