/*
 * Keeps at most size key/value pairs in least-recently-used order: Get and Put move an entry to
 * the front of a linked list, and Put drops the last entry once the count exceeds the limit.
 * Lookups scan the list, so each operation takes time proportional to Count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALVILIO.POS.Common
{
    public class FixedSizeCache<TKey, TValue>
    {
        private readonly int size;
        private readonly LinkedList<Data<TKey, TValue>> items;

        public FixedSizeCache(int size)
        {
            items = new LinkedList<Data<TKey, TValue>>();
            this.size = size;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public TValue this[TKey key]
        {
            get { return Get(key); }
            set { Put(key, value); }
        }

        public bool ContainsKey(TKey key)
        {
            return GetByKey(key) != null;
        }

        public TValue Get(TKey key)
        {
            Data<TKey, TValue> data = GetByKey(key);

            if (data == null)
            {
                // A null key never matches any stored key, so Get(null) also ends here.
                throw new KeyNotFoundException();
            }

            items.Remove(data);
            items.AddFirst(data);

            return data.Value;
        }

        public void Put(TKey key, TValue value)
        {
            Data<TKey, TValue> data = GetByKey(key);

            if (data != null)
            {
                items.Remove(data);
            }

            items.AddFirst(new Data<TKey, TValue>(key, value));

            // With size 2, putting a, b, c evicts a; reading a before putting c evicts b instead.
            // With size 0 the entry just added is removed at once.
            if (items.Count > size)
            {
                items.Remove(items.Last);
            }
        }

        private Data<TKey, TValue> GetByKey(TKey key)
        {
            return items.FirstOrDefault(x => Equals(x.Key, key));
        }

        private class Data<T2, T3>
        {
            public readonly T2 Key;

            public readonly T3 Value;

            public Data(T2 key, T3 value)
            {
                // Put reaches this check only after the lookup, so a null key is rejected before
                // anything is added.
                if (key == null)
                {
                    throw new ArgumentNullException("key");
                }

                Key = key;
                Value = value;
            }
        }
    }
}
