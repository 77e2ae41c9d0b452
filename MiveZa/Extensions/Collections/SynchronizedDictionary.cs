using System.Collections.Generic;

namespace MiveZa.Extensions.Collections
{
    /// <summary>
    /// A dictionary whose single calls are safe from several threads.
    /// </summary>
    public class SynchronizedDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();

        public TValue this[TKey key]
        {
            // Each call locks on its own; a ContainsKey followed by Add can still interleave with
            // another thread.
            get { lock (items) return items[key]; }
            set { lock (items) items[key] = value; }
        }

        public bool ContainsKey(TKey key)
        {
            lock (items) return items.ContainsKey(key);
        }

        public void Add(TKey key, TValue value)
        {
            lock (items) items.Add(key, value);
        }

        public bool Remove(TKey key)
        {
            lock (items) return items.Remove(key);
        }
    }
}
