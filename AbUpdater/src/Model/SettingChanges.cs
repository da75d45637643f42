/*
 * Describes one batch of setting changes: a category, its name/value entries, and whether existing
 * entries of that category are cleared before these are applied.
 */
using System.Collections.Generic;

namespace AbUpdater.Model {
    public class SettingChanges {
        public bool RemoveAllEntriesOfThisCategoryFirst {
            get {
                return removeAllEntriesOfThisCategoryFirst;
            }
            set {
                removeAllEntriesOfThisCategoryFirst = value;
            }
        }
        public string Category {
            get {
                return category;
            }
            set {
                category = value;
            }
        }
        public List<NameValuePair> Entries {
            get {
                return entries;
            }
            set {
                entries = value;
            }
        }
        /// <summary>
        /// Defaults to true, so a new batch asks for clearing unless set otherwise; the category
        /// starts empty and the entries start as an empty list, not null.
        /// </summary>
        private bool removeAllEntriesOfThisCategoryFirst = true;
        private string category = "";
        private List<NameValuePair> entries = new List<NameValuePair>();
    }
}
