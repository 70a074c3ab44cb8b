/*
 * Serializes objects to JSON with JsonFx and saves or loads them under the app's persistent data
 * folder, using PlayerPrefs as an extra store on the web player. Writes and file reads log an
 * IOException's stack trace instead of throwing. Loads return default(T) when nothing is found.
 * Separate helpers read JSON from a Resources TextAsset and write JSON into the project's
 * Resources folder.
 */
using System;
using System.IO;
using JsonFx.Json;
using UnityEngine;
using Debug = UnityEngine.Debug;
using File = System.IO.File;
using Object = UnityEngine.Object;


namespace Assets.MeldeFen.Common.Utils
{
    public class FileUtils
    {
        public static string SerializeAndEscape<T>(T obj)
        {
            return WWW.EscapeURL(Serialize(obj));
        }
        
        public static string Serialize<T>(T obj)
        {
            return JsonWriter.Serialize(obj);
        }

        public static T Deserialize<T>(string text)
        {
            return JsonReader.Deserialize<T>(text);
        }

        public static void RmFile(string path)
        {
            File.Delete(path);
        }

        public static void SafeWriteToFile<T>(T obj, string path)
        {
            var content = Serialize(obj);

            // On the web player the JSON is kept in PlayerPrefs with path as the key; the file
            // write below still runs afterwards.
            if (Application.isWebPlayer)
            {
                PlayerPrefs.SetString(path, content);
            }

            // path is relative: "save.json" becomes persistentDataPath + "/save.json".
            SafeWrite<T>(GetPersistentDataPath() + "/" + path, content);
        }

        private static void SafeWrite<T>(string path, string content)
        {
            try
            {
                // false overwrites any existing file rather than appending to it.
                using (var sw = new StreamWriter(path, false))
                {
                    sw.Write(content);
                }
            }
            catch (IOException e)
            {
                Debug.LogError(e.StackTrace);
            }
        }

        public static T LoadAndDeserialize<T>(string path)
        {
            // A non-empty PlayerPrefs entry wins over the file; an empty or missing one falls
            // through to the file lookup.
            if (Application.isWebPlayer)
            {
                var content = PlayerPrefs.GetString(path);
                if (!string.IsNullOrEmpty(content))
                {
                    return JsonReader.Deserialize<T>(content);
                }
            }

            try
            {
                var fileName = GetPersistentDataPath() + "/" + path;
                if (File.Exists(fileName))
                {
                    using (var sr = new StreamReader(fileName))
                    {
                        return Deserialize<T>(sr.ReadToEnd());
                    }
                }
            }
            catch (IOException e)
            {
                Debug.LogError(e.StackTrace);
            }

            // Reached when the file is missing or reading it raised an IOException.
            return default(T);
        }

        private static string GetPersistentDataPath()
        {
            return Application.persistentDataPath;
        }

        public static T LoadAndDeserializeFromAsset<T>(TextAsset textAsset)
        {
            try
            {
                var content = textAsset.text;
                
                return JsonReader.Deserialize<T>(content);
            }
            catch (IOException e)
            {
                Debug.LogError(e.StackTrace);
            }
            return default(T);
        }

        public static TextAsset LoadTextAsset(string fileName)
        {
            return Resources.Load(fileName) as TextAsset;
        }

        public static void SaveToResources<T>(T obj, string path)
        {
            // Writes under Application.dataPath + "/Resources/", the folder that Resources.Load
            // reads from.
            SafeWrite<T>(Application.dataPath + "/Resources/" + path, Serialize(obj));
        }
    }
}
