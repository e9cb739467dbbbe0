// Stand-in for Unity: Resources, loading the files under Resources/ beside the game's assembly (text files as TextAsset) and the prefabs the host registers, and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// The contents of a text (or binary) file loaded from Resources.
    /// </summary>
    public class TextAsset : Object
    {
        byte[] m_Bytes;

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_Bytes); }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        internal static void Reset()
        {
            s_Loaded.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// The prefab the host registered by that name, when a GameObject was asked for; else the file
        /// Resources/&lt;path&gt;.* beside the game's assembly as a TextAsset, when that type was asked for;
        /// null when there is no such prefab or file.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (s_Loaded.TryGetValue(path, out asset) && asset && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            Func<GameObject> build;
            if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)) && Host.s_Prefabs.TryGetValue(path, out build))
            {
                // A prefab is out of play, as an asset is: kept under an inactive holder through level
                // loads, itself active, so that Instantiate makes live copies of it.
                GameObject holder = new GameObject("Resources/" + path);
                holder.SetActive(false);
                Object.DontDestroyOnLoad(holder);
                GameObject prefab = build();
                prefab.transform.parent = holder.transform;
                prefab.SetActive(true);
                s_Loaded[path] = prefab;
                return prefab;
            }
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path) && Path.GetExtension(file) != ".meta")
                {
                    asset = new TextAsset(File.ReadAllBytes(file));
                    asset.name = Path.GetFileName(path);
                    s_Loaded[path] = asset;
                    return asset;
                }
            }
            return null;
        }

        /// <summary>
        /// The live objects of the type, on inactive GameObjects too.
        /// </summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Object.FindAll(type, true);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }
    }
}
