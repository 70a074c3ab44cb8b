/*
 * Small Unity helpers: create a GameObject carrying a given component, instantiate a prefab from
 * Resources, append items to a Queue, and hash a string with SHA-256.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
namespace Assets.MeldeFen.Common.Utils
{
    public static class UnityUtils
    {
        public static T createObject<T> () where T: Component
        {
            // The object is named "_" plus the type's full name, e.g. "_UnityEngine.AudioSource".
            var obj = new GameObject("_" + typeof(T));
            obj.AddComponent<T>();
            return obj.GetComponent<T>();
        }
        public static GameObject loadObject(string path)
        {
            var original = Resources.Load(path) as GameObject;
            var go = GameObject.Instantiate(original) as GameObject;
            // Uses the last path segment as the name, so "UI/Popup" becomes "Popup" instead of the
            // "(Clone)" name Unity gives an instance.
            go.name = path.Split('/').Last();
            return go;
        }
        public static void AddRange<T>(this Queue<T> queue, IEnumerable<T> items)
        {
            foreach (var item in items)
                queue.Enqueue(item);
        }
        public static string sha256(string password)
        {
            var crypt = new System.Security.Cryptography.SHA256Managed();
            var hash = new System.Text.StringBuilder();
            byte[] crypto = crypt.ComputeHash(System.Text.Encoding.UTF8.GetBytes(password));
            foreach (var theByte in crypto)
            {
                // "x2" gives two lowercase hex digits per byte, so the result is 64 characters
                // long.
                hash.Append(theByte.ToString("x2"));
            }
            return hash.ToString();
        }
    }
}
