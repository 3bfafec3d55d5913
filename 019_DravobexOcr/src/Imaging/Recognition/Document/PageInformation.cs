/*
 * Describes one recognized page: its size and DPI, the set of all page objects, two subsets of
 * blocks used for classification and indexing, and the Ids of key classify blocks. The two subsets
 * are not serialized themselves. Instead, their Ids are copied into arrays just before
 * serialization and, after deserialization, resolved back to the matching objects in the full set,
 * so every member of either subset must also be in AllPageObjects. The key points are read back as
 * the top-left corners of the referenced classify blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;

namespace Dravobex.Ocr.Imaging.Recognition.Document
{
    [Serializable]
    public class PageInformation
    {
        /// <summary>
        /// Master set of every object on the page and the only serialized home of the blocks that
        /// both subsets refer to.
        /// </summary>
        HashSet<PageBlockObject> _allPageObjects;
        [NonSerialized]
        OrderPreservingHashSet<BlockInformation> _classifyBlocks;
        [NonSerialized]
        HashSet<BlockInformation> _indexBlocks;
        Guid[] _keyClassifyPoints;

        IEnumerable<Guid> _classifyBlocksKeysForSerializationOnly;
        IEnumerable<Guid> _indexBlocksKeysForSerializationOnly;

        Size _pageSize;
        float _imageDpi;

        public PageInformation(Size pageSize, float imageDpi, HashSet<PageBlockObject> allPageObjects, OrderPreservingHashSet<BlockInformation> classifyBlocks, HashSet<BlockInformation> indexBlocks)
        {
            _pageSize = pageSize;
            _imageDpi = imageDpi;
            _allPageObjects = allPageObjects;
            _classifyBlocks = classifyBlocks;
            _indexBlocks = indexBlocks;
        }

        /// <summary>
        /// Runs before serialization and captures each subset as an Id array; ToArray materializes
        /// the values so the serializer stores plain Guids rather than a deferred query.
        /// </summary>
        [OnSerializing]
        void SetValuesOnSerializing(StreamingContext streamingContext)
        {
            if (_classifyBlocks != null)
            {
                _classifyBlocksKeysForSerializationOnly = _classifyBlocks.Select(x => x.Id).ToArray();
            }
            if (_indexBlocks != null)
            {
                _indexBlocksKeysForSerializationOnly = _indexBlocks.Select(x => x.Id).ToArray();
            }
        }

        /// <summary>
        /// Used to clear serialization only fields after serialization.
        /// </summary>
        [OnSerialized]
        internal void ClearSerializationOnlyFieldsOnSerialized(StreamingContext streamingContext)
        {
            _classifyBlocksKeysForSerializationOnly = null;
            _indexBlocksKeysForSerializationOnly = null;
        }

        [OnDeserialized]
        internal void ReconstituteAfterDeserialization(StreamingContext streamingContext)
        {
            if (_allPageObjects != null)
            {
                // A deserialized HashSet is filled only when its OnDeserialization callback runs,
                // and that can come after this method; calling it here makes the set searchable
                // before the lookups below.
                _allPageObjects.OnDeserialization(this);
            }

            if (_classifyBlocksKeysForSerializationOnly != null)
            {
                // Rebuilds the classify blocks in the saved Id order. First throws if an Id is
                // missing from the full set, and the cast throws if the match is not a
                // BlockInformation.
                _classifyBlocks = new OrderPreservingHashSet<BlockInformation>(_classifyBlocksKeysForSerializationOnly.Select(x => (BlockInformation)_allPageObjects.First(y => y.Id == x)));
            }

            if (_indexBlocksKeysForSerializationOnly != null)
            {
                // Index blocks come back in the full set's enumeration order, because the full set
                // is filtered here rather than the saved Ids being mapped.
                _indexBlocks = new HashSet<BlockInformation>(_allPageObjects.Where(x => _indexBlocksKeysForSerializationOnly.Contains(x.Id)).Select(x => (BlockInformation)x));
            }

            ClearSerializationOnlyFieldsOnSerialized(streamingContext);
        }

        public Point GetKeyClassifyPoint1()
        {
            // Requires KeyClassifyPoints to have at least one entry, and that Id must be present
            // in ClassifyBlocks; otherwise the indexing or First throws.
            return _classifyBlocks.First(x => x.Id == _keyClassifyPoints[0]).BoundingRectangle.TopLeft;
        }

        public Point GetKeyClassifyPoint2()
        {
            return _classifyBlocks.First(x => x.Id == _keyClassifyPoints[1]).BoundingRectangle.TopLeft;
        }

        public HashSet<PageBlockObject> AllPageObjects
        {
            get
            {
                return _allPageObjects;
            }
            set
            {
                _allPageObjects = value;
            }
        }

        public OrderPreservingHashSet<BlockInformation> ClassifyBlocks
        {
            get
            {
                return _classifyBlocks;
            }
            set
            {
                _classifyBlocks = value;
            }
        }

        public HashSet<BlockInformation> IndexBlocks
        {
            get
            {
                return _indexBlocks;
            }
            set
            {
                _indexBlocks = value;
            }
        }

        public Size PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                _pageSize = value;
            }
        }

        public float ImageDpi
        {
            get
            {
                return _imageDpi;
            }
            set
            {
                _imageDpi = value;
            }
        }

        public Guid[] KeyClassifyPoints
        {
            get
            {
                return _keyClassifyPoints;
            }
            set
            {
                _keyClassifyPoints = value;
            }
        }
    }
}
