/*
 * Keeps an object's entries in insertion order, finds them by list position or by subindex, and
 * raises OnEntryAdded or OnEntryRemoved after an entry is inserted or removed. Subindex lookups
 * scan in order and take the first match; duplicates are not rejected.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// The ordered entries of an object, looked up by position or by subindex.
    /// </summary>
    public class EntryInfoCollection : Collection<EntryInfo>
    {
        public event EntryAddedHandler OnEntryAdded;
        public event EntryRemovedHandler OnEntryRemoved;

        /// <summary>
        /// Number of entries beside subindex 0.
        /// </summary>
        public int NumEntries
        {
            // Counts entries rather than subtracting one, so the result holds whether or not
            // subindex 0 exists.
            get { return this.Count(e => e.Subindex != 0); }
        }

        /// <summary>
        /// The entry with the given subindex.
        /// </summary>
        public EntryInfo this[ushort subindex]
        {
            get
            {
                EntryInfo entry = this.FirstOrDefault(e => e.Subindex == subindex);
                if (entry == null)
                {
                    throw new KeyNotFoundException("Subindex " + subindex + " not found.");
                }
                return entry;
            }
        }

        public bool Contains(ushort subindex)
        {
            return this.Any(e => e.Subindex == subindex);
        }

        protected override void InsertItem(int index, EntryInfo item)
        {
            // Inserts first, so handlers already see the entry in the collection.
            base.InsertItem(index, item);
            if (OnEntryAdded != null)
            {
                OnEntryAdded(item);
            }
        }

        protected override void RemoveItem(int index)
        {
            // The int argument selects the positional indexer, not the subindex one. The item is
            // read before removal because afterwards the index points at the next entry or past
            // the end.
            EntryInfo item = this[index];
            base.RemoveItem(index);
            if (OnEntryRemoved != null)
            {
                OnEntryRemoved(item);
            }
        }
    }
}
