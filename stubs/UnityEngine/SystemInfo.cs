// Stand-in for Unity's SystemInfo: the machine's identity and operating system.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))); }
        }

        public static string deviceModel
        {
            get { return System.IO.File.Exists(c_productName) ? System.IO.File.ReadAllText(c_productName).Trim() : RuntimeInformation.OSArchitecture.ToString(); }
        }

        private const string c_productName = "/sys/devices/virtual/dmi/id/product_name";

        // The phones the game runs on have render textures (here a camera's target is left black).
        public static bool supportsRenderTextures
        {
            get { return true; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }
    }
}
