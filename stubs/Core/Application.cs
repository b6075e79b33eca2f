// Stand-in for UnityEngine.Application (Unity engine): play-mode facts and the persistent data folder.
using System;
using System.IO;

namespace UnityEngine
{
    public class Application
    {
        const string DefaultIdentifier = "com.elnetec.game";

        public static bool isPlaying
        {
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        // Settable here (in Unity it comes from the player settings).
        public static string identifier { get; set; } = DefaultIdentifier;

        // $ELNETEC_DATA, else ~/.elnetec; created on demand.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("ELNETEC_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".elnetec");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        internal static void ResetStandIn()
        {
            targetFrameRate = -1;
            identifier = DefaultIdentifier;
        }
    }
}
