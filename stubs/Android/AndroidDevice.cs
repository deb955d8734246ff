// Stands in for the Android Java side: the device ids and channel, derived from this machine.
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace UnityEngine.StandIn
{
    internal static class AndroidDevice
    {
        // Hex digits of a hash of this machine's id, one sequence per kind of id.
        static string Digest(string kind)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(kind + ":" + SystemInfo.deviceUniqueIdentifier));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        internal static string DeviceId { get { return SystemInfo.deviceUniqueIdentifier; } }

        internal static string AndroidId { get { return Digest("android_id").Substring(0, 16); } }

        // 15 decimal digits.
        internal static string Imei
        {
            get
            {
                StringBuilder digits = new StringBuilder();
                foreach (char c in Digest("imei"))
                {
                    digits.Append(Convert.ToInt32(c.ToString(), 16) % 10);
                    if (digits.Length == 15)
                        break;
                }
                return digits.ToString();
            }
        }

        // In the form of a UUID.
        internal static string Oaid { get { return new Guid(Convert.FromHexString(Digest("oaid").Substring(0, 32))).ToString(); } }

        internal static string PositionId { get { return Digest("position_id").Substring(0, 16); } }

        internal static string Channel { get { return "local_" + Environment.MachineName.ToLowerInvariant(); } }

        // The program that runs the game stands for the app's package.
        internal static string AppId { get { return (Assembly.GetEntryAssembly() ?? typeof(AndroidDevice).Assembly).GetName().Name; } }

        // A signature of the app's package.
        internal static string Sign { get { return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(AppId))).ToLowerInvariant(); } }

        internal static string UserAgent { get { return "Mozilla/5.0 (Linux; " + SystemInfo.operatingSystem + "; " + SystemInfo.deviceModel + ")"; } }
    }
}
