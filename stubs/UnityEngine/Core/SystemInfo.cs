// Stand-in for UnityEngine.SystemInfo (Unity engine): this machine, described as a desktop without a real GPU.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    [Flags]
    public enum CopyTextureSupport { None = 0, Basic = 1, Copy3D = 2, DifferentTypes = 4, TextureToRT = 8, RTToTexture = 16 }

    public static class SystemInfo
    {
        public static string deviceModel => "PC";
        public static string deviceName => Environment.MachineName;
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        /// <summary>
        /// The graphics queries report no device, no memory, shader level 0 and no instancing,
        /// where Unity reports the real graphics hardware.
        /// </summary>
        public static string graphicsDeviceName => "None";
        public static int graphicsMemorySize => 0;
        public static int graphicsShaderLevel => 0;
        public static bool supportsInstancing => false;
        public static CopyTextureSupport copyTextureSupport => CopyTextureSupport.None;
    }
}
