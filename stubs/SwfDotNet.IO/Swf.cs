// Stand-in for SwfDotNet.IO (SwfDotNet.IO and SwfDotNet.IO.Tags): Swf {Header, Tags}, SwfHeader.FileSize,
// BaseTag(byte[]) with Data, SwfReader(Stream).ReadSwf() and SwfWriter(Stream).Write(Swf). Works itself:
// FWS (plain) and CWS (zlib) files, tags kept raw with their record headers, FileSize recomputed on write.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using SwfDotNet.IO.Tags;

namespace SwfDotNet.IO
{
    public class Swf
    {
        public Swf()
        {
            Header = new SwfHeader();
            Tags = new List<BaseTag>();
        }

        public SwfHeader Header { get; set; }

        public List<BaseTag> Tags { get; set; }
    }

    public class SwfHeader
    {
        /// <summary>
        /// Length of the whole file, uncompressed, header included.
        /// </summary>
        public uint FileSize { get; set; }

        /// <summary>
        /// "FWS" (plain) or "CWS" (zlib compressed after the first 8 bytes).
        /// </summary>
        internal string Signature = "FWS";

        internal byte Version;

        /// <summary>
        /// Frame size rectangle, frame rate and frame count, as read.
        /// </summary>
        internal byte[] Frame = new byte[0];
    }

    public class SwfReader
    {
        private readonly Stream _stream;

        public SwfReader(Stream stream)
        {
            _stream = stream;
        }

        public Swf ReadSwf()
        {
            BinaryReader reader = new BinaryReader(_stream);
            Swf swf = new Swf();
            swf.Header.Signature = Encoding.ASCII.GetString(reader.ReadBytes(3));
            swf.Header.Version = reader.ReadByte();
            swf.Header.FileSize = reader.ReadUInt32();
            if (swf.Header.Signature != "FWS" && swf.Header.Signature != "CWS")
                throw new InvalidDataException("Not a SWF file: " + swf.Header.Signature);

            byte[] body;
            using (MemoryStream buffer = new MemoryStream())
            {
                if (swf.Header.Signature == "CWS")
                {
                    // zlib: 2 header bytes, deflate data, Adler-32
                    reader.ReadBytes(2);
                    using (DeflateStream inflater = new DeflateStream(_stream, CompressionMode.Decompress, true))
                        inflater.CopyTo(buffer);
                }
                else
                {
                    _stream.CopyTo(buffer);
                }
                body = buffer.ToArray();
            }

            // RECT: 5 bits give the bit count of each of its 4 fields; then frame rate and frame count (2 bytes each)
            int rectBits = 5 + 4 * (body[0] >> 3);
            int position = (rectBits + 7) / 8 + 4;
            swf.Header.Frame = new byte[position];
            Array.Copy(body, swf.Header.Frame, position);

            while (position + 2 <= body.Length)
            {
                int start = position;
                ushort codeAndLength = BitConverter.ToUInt16(body, position);
                position += 2;
                int length = codeAndLength & 0x3F;
                if (length == 0x3F)
                {
                    length = BitConverter.ToInt32(body, position);
                    position += 4;
                }
                position += length;
                byte[] data = new byte[position - start];
                Array.Copy(body, start, data, 0, data.Length);
                swf.Tags.Add(new BaseTag(data));
                if (codeAndLength >> 6 == 0)
                    break;
            }
            return swf;
        }
    }

    public class SwfWriter
    {
        private readonly Stream _stream;

        public SwfWriter(Stream stream)
        {
            _stream = stream;
        }

        public void Write(Swf swf)
        {
            MemoryStream body = new MemoryStream();
            body.Write(swf.Header.Frame, 0, swf.Header.Frame.Length);
            foreach (BaseTag tag in swf.Tags)
                body.Write(tag.Data, 0, tag.Data.Length);
            swf.Header.FileSize = (uint)(8 + body.Length);

            BinaryWriter writer = new BinaryWriter(_stream);
            writer.Write(Encoding.ASCII.GetBytes(swf.Header.Signature));
            writer.Write(swf.Header.Version);
            writer.Write(swf.Header.FileSize);
            if (swf.Header.Signature == "CWS")
            {
                writer.Write(new byte[] { 0x78, 0x9C });
                writer.Flush();
                using (DeflateStream deflater = new DeflateStream(_stream, CompressionMode.Compress, true))
                    body.WriteTo(deflater);
                uint adler = Adler32(body.ToArray());
                writer.Write(new byte[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler });
            }
            else
            {
                body.WriteTo(_stream);
            }
            writer.Flush();
        }

        private static uint Adler32(byte[] data)
        {
            uint a = 1, b = 0;
            foreach (byte value in data)
            {
                a = (a + value) % 65521;
                b = (b + a) % 65521;
            }
            return (b << 16) | a;
        }
    }
}

namespace SwfDotNet.IO.Tags
{
    public class BaseTag
    {
        /// <param name="data">The whole tag: record header and body.</param>
        public BaseTag(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }
}
