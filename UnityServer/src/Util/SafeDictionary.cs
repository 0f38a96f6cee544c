/*
 * Exposes the full IDictionary interface over a private Dictionary and takes one private lock
 * around most members, so concurrent callers see each single call applied as a whole. The lock
 * lasts only for the duration of one call, so a sequence such as ContainsKey followed by Add is
 * not a single step.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityServer.Util
{
    /// <summary>
    /// Wraps a Dictionary and takes syncRoot for every lookup and write. The indexer throws
    /// KeyNotFoundException for a missing key, and Add throws ArgumentException on a duplicate key.
    /// </summary>
    public class SafeDictionary<TKey, TValue> :
        IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Private lock object that is never exposed, so only this class's members contend on it.
        /// </summary>
        readonly object syncRoot = new object();
        Dictionary<TKey, TValue> d =
           new Dictionary<TKey, TValue>();
        public void Add(TKey key, TValue value)
        {
            lock (syncRoot)
            {
                d.Add(key, value);
            }
        }

        public bool ContainsKey(TKey key)
        {
            lock (syncRoot)
            {
                return d.ContainsKey(key);
            }
        }

        public ICollection<TKey> Keys
        {
            get
            {
                lock (syncRoot)
                {
                    // Returns the Dictionary's live key collection. The lock covers only getting
                    // it, and later reads reflect changes made afterwards.
                    return d.Keys;
                }
            }
        }

        public bool Remove(TKey key)
        {
            lock (syncRoot)
            {
                return d.Remove(key);
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (syncRoot)
            {
                return d.TryGetValue(key, out value);
            }
        }

        public ICollection<TValue> Values
        {
            get
            {
                lock (syncRoot)
                {
                    // Same as Keys: a live view of the values, obtained under the lock.
                    return d.Values;
                }
            }
        }

        public TValue this[TKey key]
        {
            get
            {
                lock (syncRoot)
                {
                    return d[key];
                }
            }
            set
            {
                lock (syncRoot)
                {
                    d[key] = value;
                }
            }
        }

        /// <summary>
        /// Forwards through the inner Dictionary's ICollection interface, which throws
        /// ArgumentException on a duplicate key just like the other Add.
        /// </summary>
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            lock (syncRoot)
            {
                ((IDictionary<TKey, TValue>)d).Add(item);
            }
        }

        public void Clear()
        {
            lock (syncRoot)
            {
                d.Clear();
            }
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            lock (syncRoot)
            {
                // Matches only when the key is present and its stored value equals the given
                // value.
                return ((IDictionary<TKey, TValue>)d).Contains(item);
            }
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            lock (syncRoot)
            {
                ((IDictionary<TKey, TValue>)d).CopyTo(array, arrayIndex);
            }
        }

        public int Count
        {
            get
            {
                lock (syncRoot)
                {
                    return d.Count;
                }
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            lock (syncRoot)
            {
                // Removes the entry only when both key and value match, and returns false
                // otherwise.
                return ((IDictionary<TKey, TValue>)d).Remove(item);
            }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Enumeration is handed straight to the inner Dictionary without taking syncRoot.
            return ((IDictionary<TKey, TValue>)d).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)d).GetEnumerator();
        }
    }
}
