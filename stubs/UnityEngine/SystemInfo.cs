// Stand-in for the Unity engine's SystemInfo, DeviceType and NPOTSupport (UnityEngine), written for this project's callers.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum DeviceType { Unknown = 0, Handheld = 1, Desktop = 3 }

    public enum NPOTSupport { None = 0, Full = 2 }


    // Values of the machine the program runs on; there is no graphics device, so those are fixed
    // plain values. The host may set the device identifier.
    public static class SystemInfo
    {
        public static string deviceName { get; } = Environment.MachineName;
        public static string deviceModel { get; } = "PC";
        public static DeviceType deviceType { get; } = DeviceType.Desktop;
        /// <summary>
        /// Settable here, while Unity's deviceUniqueIdentifier is read-only.
        /// </summary>
        public static string deviceUniqueIdentifier { get; set; } = Hash(Environment.MachineName + "/" + Environment.UserName);
        public static bool supportsVibration { get; }
        public static bool supportsAccelerometer { get; }
        public static bool supportsGyroscope { get; }
        public static bool supportsLocationService { get; }

        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>
        /// Where /proc/cpuinfo is missing, as outside Linux, this gives "Unknown", and
        /// systemMemorySize gives 0, while Unity reports real values on every platform.
        /// </summary>
        public static string processorType { get { return ProcInfo("/proc/cpuinfo", "model name") ?? "Unknown"; } }

        // In megabytes.
        public static int systemMemorySize
        {
            get
            {
                string kb = ProcInfo("/proc/meminfo", "MemTotal");
                long v;
                return kb != null && long.TryParse(kb.Split(' ')[0], out v) ? (int)(v / 1024) : 0;
            }
        }

        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsPixelFillrate { get { return -1; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int maxTextureSize { get { return 4096; } }
        public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
        public static int supportedRenderTargetCount { get { return 1; } }
        public static bool supports3DTextures { get { return false; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
        public static bool supportsInstancing { get { return false; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static bool supportsShadows { get { return false; } }
        public static int supportsStencil { get { return 0; } }
        public static bool supportsVertexPrograms { get { return false; } }

        static string Hash(string text)
        {
            using (SHA1 sha = SHA1.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        // The value of the first "key : value" line of a /proc file, or null.
        static string ProcInfo(string path, string key)
        {
            try
            {
                string line = File.ReadLines(path).FirstOrDefault(l => l.StartsWith(key));
                return line == null ? null : line.Substring(line.IndexOf(':') + 1).Trim();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
