using System;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;

namespace Zennevia.Activation
{
    /// <summary>
    /// Values that identify the machine in the activation hash. Each is an empty string when it
    /// cannot be read; nothing here throws.
    /// </summary>
    internal static class MachineInfo
    {
        private static string _cpuId;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, int volumeNameSize,
            out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags, StringBuilder fileSystemNameBuffer, int fileSystemNameSize);

        /// <summary>
        /// Serial number of the volume holding Windows, as eight hexadecimal digits.
        /// </summary>
        public static string GetVolumeSerial()
        {
            try
            {
                uint serial, maximumComponentLength, fileSystemFlags;
                if (GetVolumeInformation(Path.GetPathRoot(Environment.SystemDirectory), null, 0, out serial, out maximumComponentLength, out fileSystemFlags, null, 0))
                    return serial.ToString("X8");
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Processor id of the first processor, read once.
        /// </summary>
        public static string CPUId
        {
            get
            {
                if (_cpuId == null)
                {
                    _cpuId = string.Empty;
                    try
                    {
                        using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor"))
                        {
                            foreach (ManagementObject processor in searcher.Get())
                            {
                                _cpuId = Convert.ToString(processor["ProcessorId"]);
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return _cpuId;
            }
        }
    }
}
