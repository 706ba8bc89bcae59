// Stand-in for Interop.IWshRuntimeLibrary (Windows Script Host COM interop): WshShellClass.CreateShortcut and
// IWshShortcut.TargetPath. Works itself: reads the .lnk file (Shell Link binary format) instead of asking WSH;
// the target is the LinkInfo local path (plus suffix) or the network share path (plus suffix). A file that is
// missing, unreadable or has no LinkInfo gives "".
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        /// <summary>
        /// TargetPath is read-only in this stub, unlike the real IWshShortcut, where it can also be
        /// set.
        /// </summary>
        string TargetPath { get; }
    }

    public class WshShellClass
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(ReadTargetPath(PathLink));
        }

        private static string ReadTargetPath(string pathLink)
        {
            try
            {
                byte[] link = File.ReadAllBytes(pathLink);
                const int HasLinkTargetIDList = 0x1, HasLinkInfo = 0x2;
                if (BitConverter.ToInt32(link, 0) != 0x4C)
                    return string.Empty;
                int flags = BitConverter.ToInt32(link, 20);
                int position = 76;
                if ((flags & HasLinkTargetIDList) != 0)
                    position += 2 + BitConverter.ToUInt16(link, position);
                if ((flags & HasLinkInfo) == 0)
                    return string.Empty;

                int headerSize = BitConverter.ToInt32(link, position + 4);
                int linkInfoFlags = BitConverter.ToInt32(link, position + 8);
                bool unicode = headerSize >= 0x24;
                string suffix = unicode
                    ? ReadUnicode(link, position + BitConverter.ToInt32(link, position + 32))
                    : ReadAnsi(link, position + BitConverter.ToInt32(link, position + 24));
                if ((linkInfoFlags & 0x1) != 0)
                {
                    string basePath = unicode
                        ? ReadUnicode(link, position + BitConverter.ToInt32(link, position + 28))
                        : ReadAnsi(link, position + BitConverter.ToInt32(link, position + 16));
                    return basePath + suffix;
                }
                if ((linkInfoFlags & 0x2) != 0)
                {
                    // CommonNetworkRelativeLink: the share name, e.g. \\server\share
                    int network = position + BitConverter.ToInt32(link, position + 20);
                    string netName = ReadAnsi(link, network + BitConverter.ToInt32(link, network + 8));
                    return suffix.Length == 0 ? netName : netName + "\\" + suffix;
                }
                return string.Empty;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is IndexOutOfRangeException)
            {
                return string.Empty;
            }
        }

        private static string ReadAnsi(byte[] data, int offset)
        {
            int end = Array.IndexOf(data, (byte)0, offset);
            return Encoding.Default.GetString(data, offset, end - offset);
        }

        private static string ReadUnicode(byte[] data, int offset)
        {
            int end = offset;
            while (data[end] != 0 || data[end + 1] != 0)
                end += 2;
            return Encoding.Unicode.GetString(data, offset, end - offset);
        }

        private class WshShortcut : IWshShortcut
        {
            public WshShortcut(string targetPath)
            {
                TargetPath = targetPath;
            }

            public string TargetPath { get; private set; }
        }
    }
}
