using System;

namespace Zennevia.Serialization
{
    /// <summary>
    /// Names the dictionary key a property is stored under by DictionarySerializer. For a
    /// property holding a dictionary of objects, Container is IDictionary and Item the type its
    /// values are read back as.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DictionaryKeyAttribute : Attribute
    {
        public DictionaryKeyAttribute(string key)
        {
            Key = key;
        }

        public DictionaryKeyAttribute(string key, Type container, Type item)
            : this(key)
        {
            Container = container;
            Item = item;
        }

        public string Key { get; private set; }

        public Type Container { get; private set; }

        public Type Item { get; private set; }
    }
}
