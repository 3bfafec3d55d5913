// Stand-in for dtSearch.Engine.IndexInfo: statistics of one index.
using System;

namespace dtSearch.Engine
{
    public class IndexInfo
    {
        public int DocCount { get; internal set; }
        /// <summary>Documents replaced or removed whose space a compress would reclaim.</summary>
        public int ObsoleteCount { get; internal set; }
        /// <summary>Distinct words in the index.</summary>
        public long WordCount { get; internal set; }
        public ulong IndexSize { get; internal set; }
        public int PercentFull { get; internal set; }
        /// <summary>Pieces the index is in; a compress joins them into one.</summary>
        public int Fragmentation { get; internal set; }
        public DateTime CreatedDate { get; internal set; }
        public DateTime UpdatedDate { get; internal set; }
        public DateTime CompressedDate { get; internal set; }
    }
}
