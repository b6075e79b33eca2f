/*
 * A static store for saved progress. Each PlayerPrefs key is prefixed with CurrentPlayer and a
 * colon, and each texture is saved as a PNG file in a folder named after CurrentPlayer under
 * Application.persistentDataPath. Booleans are stored as ints. The full-version flag goes through
 * IAPValidator with its own unprefixed keys. Because of that, ResetProgressOfAllPlayers must read
 * the flag before wiping PlayerPrefs and write it back afterward.
 */
using UnityEngine;
using System.IO;

namespace Elnetec
{
    public class GameState
    {        
        private static string CurrentPlayer = "Default";

        private static string KeyForCurrentPlayer(string key)
        {
            // For example, GetInt("Level", 0) reads the PlayerPrefs key "Default:Level".
            return CurrentPlayer + ":" + key;
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(KeyForCurrentPlayer(key));
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(KeyForCurrentPlayer(key));
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(KeyForCurrentPlayer(key), value);
        }

        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(KeyForCurrentPlayer(key), defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(KeyForCurrentPlayer(key), value);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(KeyForCurrentPlayer(key), defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(KeyForCurrentPlayer(key), value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return PlayerPrefs.GetFloat(KeyForCurrentPlayer(key), defaultValue);
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(KeyForCurrentPlayer(key), value ? 1 : 0);
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            // Only a stored 1 reads as true, and any other stored int reads as false.
            return PlayerPrefs.GetInt(KeyForCurrentPlayer(key), defaultValue ? 1 : 0) == 1;
        }

        static string GetFilenameForTexture(string key)
        {
            // For example, key "Avatar" maps to persistentDataPath/Default/Avatar.png.
            return Path.Combine(Path.Combine(Application.persistentDataPath, CurrentPlayer), key + ".png");
        }

        public static void SetTexture(string key, Texture2D texture)
        {
            byte[] bytes = texture.EncodeToPNG();
            var filename = GetFilenameForTexture(key);
                
            string folder = Path.GetDirectoryName(filename);
                    
            try
            {
                // Creates the player folder on first save. Failures are logged, not thrown, so
                // callers get no signal that the write failed.
                Directory.CreateDirectory(folder);
                using (var file = File.Open(filename, FileMode.Create))
                {
                    var binary = new BinaryWriter(file);
                    binary.Write(bytes);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("GameState: Error writing file! " + filename + "\n" + e);
            }
        }

        public static Texture2D GetTexture(string key)
        {
            byte[] bytes;
            var filename = GetFilenameForTexture(key);
            try
            {                                
                bytes = File.ReadAllBytes(filename);
            }
            catch (System.Exception e)
            {
                Debug.LogError("GameState: Error reading file! " + filename + "\n" + e);
                // A missing or unreadable file gives null, so callers must handle null.
                return null;                
            }
            // LoadImage replaces the 1x1 placeholder size with the decoded image's size.
            var texture = new Texture2D(1, 1);                       
            texture.LoadImage(bytes);
            return texture;
        }

        public static bool FullVersionWasUnlocked
        {
            get
            {
                // Reads IAPValidator's unprefixed keys, so the flag is shared by all players.
                return Elnetec.IAPValidator.CheckPurchase("FullVersion");
            }
            set
            {
                if (value)
                {
                    Elnetec.IAPValidator.StorePurchase("FullVersion");
                }
                else
                {
                    Elnetec.IAPValidator.ForgetPurchase("FullVersion");
                }
            }
        }

        public static void ResetProgressOfAllPlayers()
        {
            // PlayerPrefs.DeleteAll also removes the purchase record, so the flag is read first
            // and stored again afterward. Storing it again creates a new IV. Texture files are not
            // touched.
            bool fullVersionWasUnlocked = FullVersionWasUnlocked;

            PlayerPrefs.DeleteAll();

            FullVersionWasUnlocked = fullVersionWasUnlocked;
        }

    }
}
