/*
 * Converts between PList objects and XML property-list files. Deserialize gets the root's child
 * elements from PListReader and lets PListReader turn each one into a value. Serialize writes the
 * declaration, DOCTYPE and plist root itself and passes each item to WriteValue. WriteValue
 * chooses the element by the value's type code, then handles byte arrays, dictionaries and other
 * enumerables, recursing into their contents.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Zennevia.Collections;
using Zennevia.IO;

namespace Zennevia.Xml.Serialization
{
    /// <summary>
    /// Reads and writes XML property lists (Apple plist format) as PList objects: dicts are
    /// NSDictionary, arrays NSArray.
    /// </summary>
    public static class PListSerializer
    {
        public static PList Deserialize(string path)
        {
            PList pList = new PList();
            foreach (XElement element in PListReader.ReadRoot(path))
            {
                // Items are appended in the order ReadRoot yields the elements, so item order
                // follows the document.
                pList.Items.Add(PListReader.ReadValue(element, false));
            }
            return pList;
        }

        /// <summary>
        /// Writes the items under &lt;plist&gt;. Null values, and dictionary keys that hold one, are
        /// left out.
        /// </summary>
        public static void Serialize(string path, PList pList)
        {
            // new UTF8Encoding(false) writes UTF-8 without a byte order mark, which Encoding.UTF8
            // would emit. Nesting is indented with tabs.
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, IndentChars = "\t", Encoding = new UTF8Encoding(false) };

            // Disposing the writer at the end of the block flushes it and closes the file,
            // including when WriteValue throws.
            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                writer.WriteStartDocument();
                writer.WriteDocType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null);
                writer.WriteStartElement("plist");
                writer.WriteAttributeString("version", "1.0");
                foreach (object item in pList.Items)
                {
                    WriteValue(writer, item);
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        private static void WriteValue(XmlWriter writer, object value)
        {
            // A null writes no element at all, so an array [1, null, 2] comes back as two integer
            // elements and is shorter when read again.
            if (value == null)
            {
                return;
            }

            // Convert.GetTypeCode returns Object for anything that is not a primitive, string or
            // DateTime. Such values match no case and fall through to the byte[], dictionary and
            // enumerable checks below.
            switch (Convert.GetTypeCode(value))
            {
                case TypeCode.String:
                    writer.WriteElementString("string", (string)value);
                    return;
                case TypeCode.Boolean:
                    // The null text makes WriteElementString write an empty element, giving <true
                    // /> or <false />.
                    writer.WriteElementString((bool)value ? "true" : "false", null);
                    return;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    // Invariant culture keeps the text free of culture-specific separators and
                    // signs, so -5 is always written as "-5".
                    writer.WriteElementString("integer", Convert.ToString(value, CultureInfo.InvariantCulture));
                    return;
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    // All three are widened to double and written in round-trip "R" form. For
                    // example, 0.1f carries its exact binary value into the double and is written
                    // as 0.10000000149011612. A decimal with more digits than a double holds is
                    // rounded.
                    writer.WriteElementString("real", Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
                    return;
                case TypeCode.DateTime:
                    // The value is converted to UTC first, and ToUniversalTime treats an
                    // Unspecified kind as local. For example, local 14:00 at UTC+2 is written as
                    // 12:00:00Z. Fractions of a second are dropped by the format.
                    writer.WriteElementString("date", ((DateTime)value).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture));
                    return;
            }

            // This check comes before the IEnumerable check because a byte[] is enumerable and
            // would otherwise become an array of integers. For example, {1, 2} is written as
            // <data>AQI=</data>.
            byte[] data = value as byte[];
            if (data != null)
            {
                writer.WriteElementString("data", Convert.ToBase64String(data));
                return;
            }

            IDictionary dictionary = value as IDictionary;
            if (dictionary != null)
            {
                writer.WriteStartElement("dict");
                foreach (DictionaryEntry entry in dictionary)
                {
                    // An entry with a null value loses its key as well, so every key written is
                    // followed by exactly one value element. Non-string keys are written through
                    // ToString, so the key 5 becomes "5".
                    if (entry.Value != null)
                    {
                        writer.WriteElementString("key", entry.Key.ToString());
                        WriteValue(writer, entry.Value);
                    }
                }
                writer.WriteEndElement();
                return;
            }

            // Any enumerable other than a string, byte[] or dictionary becomes an array. Strings
            // never reach this point because the switch already returned for TypeCode.String.
            IEnumerable array = value as IEnumerable;
            if (array != null)
            {
                writer.WriteStartElement("array");
                foreach (object item in array)
                {
                    WriteValue(writer, item);
                }
                writer.WriteEndElement();
                return;
            }

            // Reached by values that have a type code but match no case (such as a char) and by
            // objects that are not enumerable.
            throw new NotSupportedException("A property list cannot hold a " + value.GetType().Name + ".");
        }
    }
}
