// Stand-in for dtSearch.Engine.FileConverter: converts a document to text, followed by its fields and file name.
using System;
using System.Collections.Generic;
using System.Text;

namespace dtSearch.Engine
{
    public class FileConverter : IDisposable
    {
        public string InputFile { get; set; }
        /// <summary>Tab-delimited field names and values, written after the text.</summary>
        public string InputFields { get; set; }
        public OutputFormats OutputFormat { get; set; }
        public ConvertFlags Flags { get; set; }
        public bool OutputToString { get; set; }
        public string OutputString { get; private set; }

        public bool Execute()
        {
            int typeId;
            StringBuilder output = new StringBuilder(TextExtractor.Extract(InputFile, out typeId));
            output.AppendLine();
            foreach (KeyValuePair<string, string> field in LuceneIndex.ParseFields(InputFields))
                output.Append(field.Key).Append(": ").AppendLine(field.Value);
            output.Append("Filename: ").Append(InputFile);
            OutputString = OutputToString ? output.ToString() : null;
            return true;
        }

        public void Dispose()
        {
        }
    }
}
