using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Zennevia.Serialization
{
    /// <summary>
    /// Turns objects into dictionaries of their [DictionaryKey] properties and back.
    /// </summary>
    public static class DictionarySerializer<TDict>
        where TDict : Dictionary<string, object>, new()
    {
        /// <summary>
        /// Each keyed property that is not null goes under its key; a keyed dictionary of objects
        /// becomes a dictionary of their own serialized forms.
        /// </summary>
        public static TDict Serialize(object value)
        {
            TDict result = new TDict();

            foreach (KeyValuePair<PropertyInfo, DictionaryKeyAttribute> property in GetKeyedProperties(value.GetType()))
            {
                object propertyValue = property.Key.GetValue(value, null);
                if (propertyValue == null)
                {
                    continue;
                }

                if (IsDictionaryContainer(property.Value))
                {
                    TDict items = new TDict();
                    foreach (DictionaryEntry entry in (IDictionary)propertyValue)
                    {
                        items.Add(entry.Key.ToString(), Serialize(entry.Value));
                    }
                    propertyValue = items;
                }

                result.Add(property.Value.Key, propertyValue);
            }
            return result;
        }

        /// <summary>
        /// Creates a T and sets each keyed property found in the dictionary, converting numbers to
        /// the property's type; a keyed dictionary of objects, even one without a setter, is filled
        /// with items of the attribute's Item type.
        /// </summary>
        public static T Deserialize<T>(Dictionary<string, object> dictionary)
            where T : new()
        {
            T result = new T();
            Fill(result, dictionary);
            return result;
        }

        private static void Fill(object target, Dictionary<string, object> dictionary)
        {
            foreach (KeyValuePair<PropertyInfo, DictionaryKeyAttribute> property in GetKeyedProperties(target.GetType()))
            {
                object value;
                if (!dictionary.TryGetValue(property.Value.Key, out value) || value == null)
                {
                    continue;
                }

                if (IsDictionaryContainer(property.Value))
                {
                    IDictionary items = (IDictionary)property.Key.GetValue(target, null);
                    foreach (KeyValuePair<string, object> entry in (Dictionary<string, object>)value)
                    {
                        object item = Activator.CreateInstance(property.Value.Item);
                        Fill(item, (Dictionary<string, object>)entry.Value);
                        items[entry.Key] = item;
                    }
                }
                else
                {
                    Type type = Nullable.GetUnderlyingType(property.Key.PropertyType) ?? property.Key.PropertyType;
                    if (!type.IsInstanceOfType(value))
                    {
                        value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                    }
                    property.Key.SetValue(target, value, null);
                }
            }
        }

        private static bool IsDictionaryContainer(DictionaryKeyAttribute attribute)
        {
            return attribute.Container != null && typeof(IDictionary).IsAssignableFrom(attribute.Container);
        }

        private static IEnumerable<KeyValuePair<PropertyInfo, DictionaryKeyAttribute>> GetKeyedProperties(Type type)
        {
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                DictionaryKeyAttribute attribute = (DictionaryKeyAttribute)Attribute.GetCustomAttribute(property, typeof(DictionaryKeyAttribute));
                if (attribute != null)
                {
                    yield return new KeyValuePair<PropertyInfo, DictionaryKeyAttribute>(property, attribute);
                }
            }
        }
    }
}
