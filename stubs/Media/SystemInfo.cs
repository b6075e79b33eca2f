// Stand-in for UnityEngine.SystemInfo (Unity engine): facts about the machine the game runs on.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string uniqueIdentifier;

        // Stable for the machine: a SHA-1 of /etc/machine-id (or the machine name where that is missing).
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (uniqueIdentifier == null)
                {
                    string source = null;
                    try
                    {
                        if (File.Exists("/etc/machine-id"))
                        {
                            source = File.ReadAllText("/etc/machine-id").Trim();
                        }
                    }
                    catch (Exception)
                    {
                        source = null;
                    }
                    if (string.IsNullOrEmpty(source))
                    {
                        source = Environment.MachineName;
                    }
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes("elnetec-device:" + source));
                    uniqueIdentifier = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return uniqueIdentifier;
            }
        }

        // The machine's memory in MB; a host can pretend otherwise with ELNETEC_MEMORY_MB (e.g. a low-memory device).
        public static int systemMemorySize
        {
            get
            {
                string overrideValue = Environment.GetEnvironmentVariable("ELNETEC_MEMORY_MB");
                int mb;
                if (!string.IsNullOrEmpty(overrideValue) && int.TryParse(overrideValue.Trim(), out mb))
                {
                    return mb;
                }
                long bytes = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
                return (int)Math.Min(int.MaxValue, bytes / (1024L * 1024L));
            }
        }
    }
}
