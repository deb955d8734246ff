// Stands in for the Unity engine: Application, SystemInfo, Screen and ScreenOrientation, read from this machine.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Application
    {
        // The version of the program that runs the game.
        public static string version
        {
            get
            {
                // Unity reads the version from the player settings; this stub takes the major and
                // minor numbers of the running program's assembly, or 1.0 when it has none.
                Version v = (Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).GetName().Version;
                return v == null ? "1.0" : v.Major + "." + v.Minor;
            }
        }

        /// <summary>
        /// This stub only stores the value, while Unity also paces its frames by it.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        public static string loadedLevelName { get { return Engine.s_ActiveScene; } }

        // Engine.Reset's folder, else env GAME_DATA_PATH, else a folder in the user's local application data.
        public static string persistentDataPath
        {
            get
            {
                string path = Engine.s_DataPath;
                if (string.IsNullOrEmpty(path))
                    path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn", "GameData");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get
            {
                string model = ReadLine("/sys/class/dmi/id/product_name");
                return string.IsNullOrEmpty(model) ? Environment.MachineName : model;
            }
        }

        // Stable for this machine: a hash of its machine id (or name).
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = ReadLine("/etc/machine-id");
                if (string.IsNullOrEmpty(id))
                    id = Environment.MachineName;
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(id));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : " 32bit"); }
        }

        static string ReadLine(string file)
        {
            try
            {
                return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    // A phone held upright.
    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed here, unlike Unity, which reports the real display.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 420f; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }
}
