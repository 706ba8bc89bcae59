using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Zennevia.Collections;

namespace Zennevia.IO
{
    /// <summary>
    /// Reads XML property lists, for PListParser and PListSerializer. The DOCTYPE is ignored and
    /// never fetched.
    /// </summary>
    internal static class PListReader
    {
        /// <summary>
        /// The value elements under &lt;plist&gt; (normally one).
        /// </summary>
        internal static List<XElement> ReadRoot(string path)
        {
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };

            using (FileStream stream = File.OpenRead(path))
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                return XDocument.Load(reader).Root.Elements().ToList();
            }
        }

        /// <summary>
        /// A dict gives an NSDictionary with its keys in document order. An array gives an NSArray,
        /// or with typedArrays a List of Dictionary when it holds only dicts or nothing, else a
        /// List of object. integer gives int (long when larger), real double, date a UTC DateTime,
        /// data a byte array.
        /// </summary>
        internal static object ReadValue(XElement element, bool typedArrays)
        {
            switch (element.Name.LocalName)
            {
                case "dict":
                    NSDictionary dictionary = new NSDictionary();
                    foreach (XElement key in element.Elements("key"))
                    {
                        dictionary[key.Value] = ReadValue(key.ElementsAfterSelf().First(), typedArrays);
                    }
                    return dictionary;
                case "array":
                    List<object> items = element.Elements().Select(item => ReadValue(item, typedArrays)).ToList();
                    if (!typedArrays)
                    {
                        NSArray array = new NSArray();
                        array.AddRange(items);
                        return array;
                    }
                    if (items.All(item => item is Dictionary<string, object>))
                    {
                        return items.Cast<Dictionary<string, object>>().ToList();
                    }
                    return items;
                case "string":
                    return element.Value;
                case "integer":
                    long integer = Int64.Parse(element.Value, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    return integer >= Int32.MinValue && integer <= Int32.MaxValue ? (object)(int)integer : integer;
                case "real":
                    return Double.Parse(element.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
                case "true":
                    return true;
                case "false":
                    return false;
                case "date":
                    return DateTime.Parse(element.Value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                case "data":
                    return Convert.FromBase64String(element.Value);
                default:
                    throw new InvalidDataException("Unknown property list element " + element.Name.LocalName + ".");
            }
        }
    }
}
