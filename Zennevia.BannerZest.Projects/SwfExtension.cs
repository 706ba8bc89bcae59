using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Linq.Expressions;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Media.Effects;
using SwfDotNet.IO;
using SwfDotNet.IO.Tags;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// Helpers that put project files into an existing Flash movie by replacing the tags whose data
    /// holds a placeholder marker.
    /// </summary>
    public static class SwfExtension
    {
        /// <summary>
        /// Markers are matched against BitConverter.ToString of a tag's data, so each is written as
        /// dash-separated hex pairs in upper case.
        /// </summary>
        private const string ImagesAndXmlTagCode = "41-41-41-41";
        private const string SwfTagCode = "42-42-42-42";
        private const string XmlTagCode = "43-43-43-43";

        /// <summary>
        /// Creates the byte array and pads it with zero bytes as necessary.
        /// </summary>
        /// <param name="swf">The swf.</param>
        /// <param name="arrayOrder">The array order.</param>
        /// <param name="files">The files.</param>
        /// <returns></returns>
        public static byte[] CreateByteArray(this Swf swf, byte arrayOrder, List<string> files)
        {
            // Output is the tag header from WriteByteArray followed by the payload from
            // CreateDataArray.
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter w = new BinaryWriter(stream);

                byte[] array = CreateDataArray(files);

                WriteByteArray(w, arrayOrder, array);

                return stream.ToArray();
            }
        }

        /// <summary>
        /// Gets the type code of a file from its extension:
        ///     0: unknown
        ///     1: image
        ///     2: swf
        ///     3: mp3
        ///     4: xml
        /// </summary>
        /// <param name="file">The file.</param>
        public static byte GetFileType(string file)
        {
            // Any extension not listed below stays 0, and the file is still embedded with type 0.
            byte type = 0;

            // Path.GetExtension returns an empty string when there is no extension, which falls to
            // the default case.
            string extension = Path.GetExtension(file).ToLower();

            switch (extension)
            {
                case ".jpg":
                case ".jpeg":
                case ".gif":
                case ".png":
                    {
                        type = 1;
                        break;
                    }
                case ".swf":
                    {
                        type = 2;
                        break;
                    }
                case ".mp3":
                case ".mpg3":
                    {
                        type = 3;
                        break;
                    }
                case ".xml":
                    {
                        type = 4;
                        break;
                    }
                default:
                    break;
            }

            return type;
        }

        /// <summary>
        /// Replaces the embed tags.
        /// </summary>
        /// <param name="swf">The swf.</param>
        /// <param name="swfFilePath">The swf file path.</param>
        /// <param name="xmlFilePath">The XML file path.</param>
        /// <param name="images">The images.</param>
        public static void ReplaceEmbedTags(this Swf swf, string swfFilePath, string xmlFilePath, List<string> images)
        {

            // The byte at offset 2 of the placeholder tag's data is reused as the array order of
            // the new tag; tags of two bytes or fewer get 0.
            Func<byte[], List<string>, byte[]> createData = (originalData, files) =>
            {
                byte arrayOrder = 0;
                if (originalData.Length > 2)
                {
                    arrayOrder = originalData[2];
                }

                return swf.CreateByteArray(arrayOrder, files);
            };

            Func<byte[], byte[]> createImageAndXml = (originalData =>
            {
                // Union drops duplicate paths, so an XML path already in the image list is
                // embedded only once.
                return createData(originalData, images.Union(new List<string>() { xmlFilePath }).ToList());
            });


            Func<byte[], byte[]> createSwf = (originalData =>
            {
                return createData(originalData, new List<string>() { swfFilePath });
            });

            Func<byte[], byte[]> createXml = (originalData =>
            {
                return createData(originalData, new List<string>() { xmlFilePath });
            });

            // Keys are tested in dictionary order, and a tag holding more than one marker is
            // converted for the first one only.
            Dictionary<string, Func<byte[], byte[]>> tokens = new Dictionary<string, Func<byte[], byte[]>>()
            {
                {ImagesAndXmlTagCode, createImageAndXml},
                {SwfTagCode, createSwf},
                {XmlTagCode, createXml}
            };

            swf.ReplaceTags(tokens);
        }

        /// <summary>
        /// Replaces the tags.
        /// </summary>
        /// <param name="swf">The swf.</param>
        /// <param name="tokens">The tokens.</param>
        public static void ReplaceTags(this Swf swf, Dictionary<string, Func<byte[], byte[]>> tokens)
        {
            // Tags are replaced in place, so the index stays valid and the tag count never
            // changes.
            for (int i = 0; i < swf.Tags.Count; i++)
            {
                // check if there is a token in the data
                var tag = swf.Tags[i];

                // A marker that spans two tags is never found, because each tag is searched on its
                // own.
                string hexData = BitConverter.ToString(tag.Data);

                foreach (string key in tokens.Keys)
                {
                    if (hexData.Contains(key))
                    {
                        // call the conversion function
                        byte[] converted = tokens[key](tag.Data);

                        // replace the data with the converted output
                        swf.Tags[i] = new BaseTag(converted);

                        //update header file size
                        swf.Header.FileSize -= (uint)tag.Data.Length;
                        // The header size is shifted by the difference in data length; for
                        // example, replacing 10 bytes with 2,000 adds 1,990.
                        swf.Header.FileSize += (uint)converted.Length;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// To the big endian.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        public static uint ToBigEndian(uint source)
        {
            // Reverses the byte order, so 1 becomes 0x01000000 and BinaryWriter, which always
            // writes little-endian, puts it on disk in big-endian order.
            if (BitConverter.IsLittleEndian)
                return ((source >> 24) + ((source << 8) & 0x00FF0000) + ((source >> 8) & 0x0000FF00) + (source << 24));
            return source;
        }

        #region Private Methods

        /// <summary>
        /// Creates the data array.
        /// </summary>
        /// <param name="files">The files.</param>
        /// <returns></returns>
        private static byte[] CreateDataArray(List<string> files)
        {
            // Entry indexes start at 1 and go up by one for each file, in list order.
            uint index = 1U;

            byte[] data;

            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);

                //write the start bytes
                uint startBytes = 0x01000000;
                // BinaryWriter writes this value little-endian, so the stream starts with the
                // bytes 00 00 00 01.
                writer.Write(startBytes);

                foreach (string file in files)
                {
                    byte type = GetFileType(file);

                    using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
                    {
                        BinaryReader r = new BinaryReader(fs);
                        // Each file is read whole; the int cast limits a file to 2 GB.
                        data = r.ReadBytes((int)fs.Length);
                    }
                    string extension = Path.GetExtension(file).ToLower();
                    // A list holding a single SWF or XML file gives back its raw bytes, with no
                    // start bytes or entry header.
                    if ((extension == ".swf" || extension == ".xml") && files.Count == 1)
                    {
                        return data;
                    }
                    //write the entry header: type, index and length
                    writer.Write(type);
                    // Only the index is big-endian; the length on the next line is written
                    // little-endian.
                    writer.Write(ToBigEndian(index));
                    writer.Write(data.Length);

                    //write data
                    writer.Write(data);
                    index = index + 1;
                }

                // An empty list gives only the four start bytes.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Writes the byte array.
        /// </summary>
        /// <param name="w">The w.</param>
        /// <param name="order">The order.</param>
        /// <param name="array">The array.</param>
        private static void WriteByteArray(BinaryWriter w, byte order, byte[] array)
        {
            // write the custom tag code with a long length header, then the length
            ushort tagCode = 5631;

            // 5631 is 0x15FF: tag code 87 with 0x3F in the low six bits, which marks a long
            // header, so a 32-bit length follows.
            w.Write(tagCode);

            // The length covers the order byte and five zero bytes before the payload, hence the
            // extra 6.
            w.Write(array.Length + 6);

            // write the array ID
            w.Write(order);

            // write some more zeroes and the data
            w.Write(new byte[5]);

            w.Write(array);
        }

        #endregion Private Methods
    }
}
