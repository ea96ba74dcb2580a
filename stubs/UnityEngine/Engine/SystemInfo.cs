// Stand-in for Unity's SystemInfo and DeviceType, with the members the game calls: the machine's real name, system,
// processor and memory, a desktop device, and a plain graphics card.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    public static class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";

        static string uniqueId;

        // A stable hex id for this machine and user (from /etc/machine-id when there is one).
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (uniqueId == null)
                {
                    string seed = Environment.MachineName + "/" + Environment.UserName;
                    try
                    {
                        if (File.Exists("/etc/machine-id"))
                        {
                            seed = File.ReadAllText("/etc/machine-id").Trim() + "/" + Environment.UserName;
                        }
                    }
                    catch (IOException)
                    {
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
                    uniqueId = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return uniqueId;
            }
        }

        public static string deviceName
        {
            get { return Environment.MachineName; }
        }

        public static string deviceModel
        {
            get { return "PC"; }
        }

        public static DeviceType deviceType
        {
            get { return DeviceType.Desktop; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        /// <summary>
        /// Gives the runtime's architecture name (such as X64), where Unity gives the processor's
        /// name.
        /// </summary>
        public static string processorType
        {
            get { return RuntimeInformation.ProcessArchitecture.ToString(); }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        /// <summary>
        /// Always 0 here; Unity reports the processor's frequency in MHz.
        /// </summary>
        public static int processorFrequency
        {
            get { return 0; }
        }

        // In megabytes.
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        /// <summary>
        /// This and the graphics members below return fixed values whatever the machine has, unlike
        /// Unity, which reports the real graphics device.
        /// </summary>
        public static string graphicsDeviceName
        {
            get { return "Stand-in Graphics"; }
        }

        public static string graphicsDeviceVendor
        {
            get { return "Stand-in"; }
        }

        public static string graphicsDeviceVersion
        {
            get { return "OpenGL 4.5"; }
        }

        // In megabytes.
        public static int graphicsMemorySize
        {
            get { return 1024; }
        }

        public static int graphicsShaderLevel
        {
            get { return 50; }
        }

        public static bool supportsImageEffects
        {
            get { return true; }
        }

        public static bool supportsRenderTextures
        {
            get { return true; }
        }

        public static bool supportsAudio
        {
            get { return true; }
        }

        public static int maxTextureSize
        {
            get { return 16384; }
        }
    }
}
