/*
 * Holds settings conflicts and raises ItemsChanged after the collection is cleared or an item is
 * removed, so listeners can react; private properties filter the active entries into warnings and
 * errors.
 */
using ET9300Utilities.ApplicationHandler;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ET9300Utilities.ET9300Project
{
    public class SettingsConflictCollection : Collection<SettingsConflict>
    {
        public event EventHandler ItemsChanged;

        internal SettingsConflictCollection()
            : base()
        { }

        
        private List<SettingsConflict> Warnings
        {
            get
            {
                // Builds a new list on each read from entries whose Active flag is true and whose
                // type is Warning.
                return this.Where(x => x.Active == true && x.InfoType == ConflictType.Warning).ToList();
            }
        }
        
        private List<SettingsConflict> Errors
        {
            get
            {
                return this.Where(x => x.Active == true && x.InfoType == ConflictType.Error).ToList();
            }
        }
        
        internal virtual void OnItemsChanged()
        {
            // Skips raising when no handler is subscribed.
            if (ItemsChanged != null)
                ItemsChanged(this, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            // The base clear runs first, so handlers see the emptied collection.
            base.ClearItems();
            OnItemsChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnItemsChanged();
        }
    }
}
