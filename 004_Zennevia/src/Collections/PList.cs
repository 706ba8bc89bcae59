using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zennevia.Collections
{
    /// <summary>
    /// Content of a property list file: the values found under its &lt;plist&gt; element.
    /// </summary>
    public class PList
    {
        private readonly IList<object> _items = new List<object>();

        public IList<object> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Deep value comparison: dictionaries by keys and values in order, arrays item by item,
        /// numbers by value whatever their type (5 equals 5.0). A null value counts as a missing
        /// key or item, since nulls are never written to a file.
        /// </summary>
        public override bool Equals(object obj)
        {
            PList other = obj as PList;
            return other != null && ValuesEqual(_items, other._items);
        }

        private static bool ValuesEqual(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }

            IDictionary dictionaryA = a as IDictionary;
            IDictionary dictionaryB = b as IDictionary;
            if (dictionaryA != null || dictionaryB != null)
            {
                return dictionaryA != null && dictionaryB != null && EntriesEqual(dictionaryA, dictionaryB);
            }

            if (a is string || b is string)
            {
                return a.Equals(b);
            }

            IEnumerable listA = a as IEnumerable;
            IEnumerable listB = b as IEnumerable;
            if (listA != null || listB != null)
            {
                return listA != null && listB != null && ItemsEqual(listA, listB);
            }

            if (IsNumber(a) && IsNumber(b))
            {
                return Convert.ToDouble(a, CultureInfo.InvariantCulture) == Convert.ToDouble(b, CultureInfo.InvariantCulture);
            }

            return a.Equals(b);
        }

        private static bool EntriesEqual(IDictionary a, IDictionary b)
        {
            List<DictionaryEntry> entriesA = SetEntries(a);
            List<DictionaryEntry> entriesB = SetEntries(b);

            if (entriesA.Count != entriesB.Count)
            {
                return false;
            }

            for (int i = 0; i < entriesA.Count; i++)
            {
                if (!entriesA[i].Key.Equals(entriesB[i].Key) || !ValuesEqual(entriesA[i].Value, entriesB[i].Value))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The entries that hold a value, in order.
        /// </summary>
        private static List<DictionaryEntry> SetEntries(IDictionary dictionary)
        {
            List<DictionaryEntry> entries = new List<DictionaryEntry>();
            foreach (DictionaryEntry entry in dictionary)
            {
                if (entry.Value != null)
                {
                    entries.Add(entry);
                }
            }
            return entries;
        }

        private static bool ItemsEqual(IEnumerable a, IEnumerable b)
        {
            List<object> itemsA = a.Cast<object>().Where(item => item != null).ToList();
            List<object> itemsB = b.Cast<object>().Where(item => item != null).ToList();

            return itemsA.Count == itemsB.Count && itemsA.Zip(itemsB, ValuesEqual).All(equal => equal);
        }

        private static bool IsNumber(object value)
        {
            TypeCode code = Convert.GetTypeCode(value);
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }
    }
}
