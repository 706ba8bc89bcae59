/*
 * Holds the top-level values of a property list and compares two lists by content instead of by
 * reference. Equals passes both item lists to ValuesEqual. ValuesEqual recurses through nested
 * values: dictionaries go to EntriesEqual, other enumerables go to ItemsEqual, and anything else
 * falls back to its own Equals.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Zennevia.Collections
{
    /// <summary>
    /// Content of a property list file: the values found under its &lt;plist&gt; element.
    /// </summary>
    public class PList
    {
        /// <summary>
        /// The field is readonly and handed out directly through Items, so callers fill and change
        /// this one list.
        /// </summary>
        private readonly IList<object> _items = new List<object>();

        public IList<object> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Deep value comparison: dictionaries by keys and values in order, arrays item by item.
        /// </summary>
        public override bool Equals(object obj)
        {
            PList other = obj as PList;
            return other != null && ValuesEqual(_items, other._items);
        }

        private static bool ValuesEqual(object a, object b)
        {
            // Two nulls are equal, and a null against any value is not.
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

            // Strings are checked before IEnumerable because a string enumerates its characters
            // and would otherwise be compared as a list of chars.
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

            return a.Equals(b);
        }

        private static bool EntriesEqual(IDictionary a, IDictionary b)
        {
            // Entries are paired in enumeration order, so {a:1, b:2} against {b:2, a:1} fails at
            // the first pair (a vs b). The Count check first makes both enumerators run out
            // together.
            if (a.Count != b.Count)
            {
                return false;
            }

            IDictionaryEnumerator entriesA = a.GetEnumerator();
            IDictionaryEnumerator entriesB = b.GetEnumerator();
            while (entriesA.MoveNext() && entriesB.MoveNext())
            {
                // Keys are compared with their own Equals, not recursively; only the values go
                // back through ValuesEqual.
                if (!entriesA.Key.Equals(entriesB.Key) || !ValuesEqual(entriesA.Value, entriesB.Value))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool ItemsEqual(IEnumerable a, IEnumerable b)
        {
            List<object> itemsA = a.Cast<object>().ToList();
            List<object> itemsB = b.Cast<object>().ToList();

            // Count is checked first because Zip stops at the shorter list: [1,2] against [1,2,3]
            // would otherwise pair only two items and pass.
            return itemsA.Count == itemsB.Count && itemsA.Zip(itemsB, ValuesEqual).All(equal => equal);
        }
    }
}
