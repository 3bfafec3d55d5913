// Stand-in for dtSearch.Engine.Server: engine-wide helpers.
using System;
using System.Collections.Specialized;

namespace dtSearch.Engine
{
    public static class Server
    {
        /// <summary>Splits a string into its whitespace-separated words.</summary>
        public static StringCollection Tokenize(string input)
        {
            StringCollection words = new StringCollection();
            if (input != null)
                words.AddRange(input.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            return words;
        }
    }
}
