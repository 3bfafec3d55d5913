/*
 * A set that also remembers insertion order. A HashSet answers membership and Count, while a List,
 * kept in step by every mutating method, supplies the enumeration order. Only the list is
 * serialized; the hash set is rebuilt from it after deserialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dravobex.Ocr
{
    /// <summary>
    /// Some methods for HashSet are implemented in this class to mirror the HashSet class, but other methods that are
    /// probably useless to this class aren't supported, to avoid the extra overhead of keeping a second list for
    /// those methods alone.
    /// </summary>
    [Serializable]
    public class OrderPreservingHashSet<T> : IEnumerable<T>
    {
        [NonSerialized]
        private HashSet<T> _internalHashSet;
        private readonly List<T> _internalListForOrder;

        public OrderPreservingHashSet()
        {
            _internalHashSet = new HashSet<T>();
            _internalListForOrder = new List<T>();
        }

        /// <summary>
        /// Duplicates in collection are dropped and the first occurrence is kept, so [b, a, b]
        /// enumerates as b, a.
        /// </summary>
        public OrderPreservingHashSet(IEnumerable<T> collection)
        {
            _internalHashSet = new HashSet<T>();
            _internalListForOrder = new List<T>();
            foreach (T item in collection)
            {
                Add(item);
            }
        }

        public bool Add(T item)
        {
            // The list is appended only when the set accepted the item, which keeps both holding
            // the same elements.
            if (_internalHashSet.Add(item))
            {
                _internalListForOrder.Add(item);
                return true;
            }

            return false;
        }

        public void Clear()
        {
            _internalHashSet.Clear();
            _internalListForOrder.Clear();
        }

        public int RemoveWhere(Predicate<T> match)
        {
            int numItemsRemoved = _internalHashSet.RemoveWhere(match);
            if (numItemsRemoved > 0)
            {
                // Walks backwards so RemoveAt does not shift indices still to be visited. match
                // runs again here, so it must give the same answer it gave for the set.
                for (int i = _internalListForOrder.Count - 1; i >= 0; i--)
                {
                    if (match(_internalListForOrder[i]))
                    {
                        _internalListForOrder.RemoveAt(i);
                    }
                }
            }
            return numItemsRemoved;
        }

        public bool Contains(T item)
        {
            return _internalHashSet.Contains(item);
        }

        public int Count { get { return _internalHashSet.Count; } }

        #region IEnumerable implementations

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates in insertion order. The List enumerator throws if the set is changed
            // during enumeration.
            return _internalListForOrder.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _internalListForOrder.GetEnumerator();
        }

        #endregion

        [OnDeserialized]
        internal void ReconstituteAfterDeserialization(StreamingContext streamingContext)
        {
            // The hash set is [NonSerialized] and stays null after deserialization until this
            // rebuild runs.
            _internalHashSet = new HashSet<T>(_internalListForOrder);
        }
    }
}
