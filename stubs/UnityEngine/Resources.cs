// Stand-in for the Unity engine (UnityEngine): Resources (text files from the game's Resources folder, placeholder art,
// prefabs registered with the host), TextAsset and PlayerPrefs (kept in a text file so settings outlive a run).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data;

        internal TextAsset(string Name, byte[] Data)
        {
            name = Name;
            data = Data;
        }

        public string text
        {
            get { return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); }
        }
    }

    public static class Resources
    {
        // Art is not shipped: a Sprite, Texture, AudioClip, Font, MovieTexture or Material is a blank placeholder named
        // after the last path segment (textures 100 x 100 pixels, sprites 1 x 1 unit, clips and movies last 1 second).
        const int PlaceholderPixels = 100;
        // A sprite sheet's slice count lives in its art; a placeholder sheet has 4 slices <name>_0..3 (DialogManager
        // uses dialog_lights' four).
        const int PlaceholderSlices = 4;
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string Path) where T : Object
        {
            return Load(Path, typeof(T)) as T;
        }

        // GameObject: the host's registered prefab; TextAsset: the file; no type: the file, else the prefab.
        public static Object Load(string Path, Type Kind)
        {
            if (Kind == typeof(GameObject))
            {
                return UnityHost.LoadPrefab(Path);
            }
            string Key = Kind.Name + ":" + Path;
            Object Found;
            if (loaded.TryGetValue(Key, out Found))
            {
                return Found;
            }
            string File = FindFile(Path);
            if (Kind == typeof(TextAsset) || Kind == typeof(Object))
            {
                if (File == null)
                {
                    return Kind == typeof(Object) ? UnityHost.LoadPrefab(Path) : null;
                }
                Found = new TextAsset(System.IO.Path.GetFileNameWithoutExtension(File), System.IO.File.ReadAllBytes(File));
            }
            else
            {
                // Unity returns null for a path with no asset. Here an art type always gets a
                // placeholder whether or not anything exists at the path, and any other type gets
                // null.
                Found = Placeholder(LastSegment(Path), Kind);
            }
            if (Found != null)
            {
                loaded[Key] = Found;
            }
            return Found;
        }

        // TextAssets: the files in the folder; art: a placeholder per file in the folder, or the slices of a sheet.
        public static T[] LoadAll<T>(string Path) where T : Object
        {
            List<T> All = new List<T>();
            string Folder = System.IO.Path.Combine(UnityHost.ResourcesRoot, Path);
            if (Directory.Exists(Folder))
            {
                foreach (string F in Directory.GetFiles(Folder))
                {
                    if (!F.EndsWith(".meta"))
                    {
                        T Item = Load<T>(Path + "/" + System.IO.Path.GetFileNameWithoutExtension(F));
                        if (Item != null)
                        {
                            All.Add(Item);
                        }
                    }
                }
            }
            else if (typeof(T) != typeof(TextAsset))
            {
                // Unity returns an empty array for a path that names nothing, but here art types
                // always get these placeholder slices.
                for (int i = 0; i < PlaceholderSlices; i++)
                {
                    T Slice = Placeholder(LastSegment(Path) + "_" + i, typeof(T)) as T;
                    if (Slice != null)
                    {
                        All.Add(Slice);
                    }
                }
            }
            return All.ToArray();
        }

        static string LastSegment(string Path)
        {
            return Path.Substring(Path.LastIndexOf('/') + 1);
        }

        // The file whose name without extension matches the path's last segment (any extension, ignoring case).
        static string FindFile(string Path)
        {
            string Folder = System.IO.Path.GetDirectoryName(System.IO.Path.Combine(UnityHost.ResourcesRoot, Path));
            if (!Directory.Exists(Folder))
            {
                return null;
            }
            foreach (string F in Directory.GetFiles(Folder))
            {
                if (!F.EndsWith(".meta") && string.Equals(System.IO.Path.GetFileNameWithoutExtension(F), LastSegment(Path), StringComparison.OrdinalIgnoreCase))
                {
                    return F;
                }
            }
            return null;
        }

        static Object Placeholder(string Name, Type Kind)
        {
            Object Made = null;
            if (Kind == typeof(Sprite))
            {
                Made = new Sprite(Name, 1, 1);
            }
            else if (Kind == typeof(Texture2D) || Kind == typeof(Texture))
            {
                Made = new Texture2D(PlaceholderPixels, PlaceholderPixels);
            }
            else if (Kind == typeof(MovieTexture))
            {
                Made = new MovieTexture(Name, PlaceholderPixels, PlaceholderPixels, 1);
            }
            else if (Kind == typeof(AudioClip))
            {
                Made = new AudioClip(Name, 1);
            }
            else if (Kind == typeof(Font))
            {
                Made = new Font(Name);
            }
            else if (Kind == typeof(Material))
            {
                Made = new Material(Shader.Find("Diffuse"));
            }
            if (Made != null)
            {
                Made.name = Name;
            }
            return Made;
        }

        internal static void Clear()
        {
            loaded.Clear();
        }
    }

    // One entry a line: key, type letter (s, i, f) and value, tab-separated, with \ \t \n \r escaped.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath
        {
            get { return UnityHost.PlayerPrefsPath ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string Line in File.ReadAllLines(FilePath))
                        {
                            string[] Parts = Line.Split('\t');
                            if (Parts.Length != 3)
                            {
                                continue;
                            }
                            string Value = Unescape(Parts[2]);
                            prefs[Unescape(Parts[0])] = Parts[1] == "i" ? int.Parse(Value, CultureInfo.InvariantCulture)
                                : Parts[1] == "f" ? (object)float.Parse(Value, CultureInfo.InvariantCulture) : Value;
                        }
                    }
                }
                return prefs;
            }
        }

        static string Escape(string Text)
        {
            return Text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string Text)
        {
            StringBuilder B = new StringBuilder();
            for (int i = 0; i < Text.Length; i++)
            {
                char C = Text[i];
                if (C == '\\' && i + 1 < Text.Length)
                {
                    C = Text[++i];
                    C = C == 't' ? '\t' : C == 'n' ? '\n' : C == 'r' ? '\r' : C;
                }
                B.Append(C);
            }
            return B.ToString();
        }

        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity holds changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string Key, object Value)
        {
            Prefs[Key] = Value;
            Save();
        }

        static T Get<T>(string Key, T Default)
        {
            object Value;
            return Prefs.TryGetValue(Key, out Value) && Value is T ? (T)Value : Default;
        }

        public static void SetString(string Key, string Value) { Set(Key, Value); }
        public static string GetString(string Key, string Default = "") { return Get(Key, Default); }

        public static void Save()
        {
            StringBuilder B = new StringBuilder();
            foreach (KeyValuePair<string, object> P in Prefs)
            {
                string Kind = P.Value is int ? "i" : P.Value is float ? "f" : "s";
                string Value = P.Value is float ? ((float)P.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(P.Value, CultureInfo.InvariantCulture);
                B.Append(Escape(P.Key)).Append('\t').Append(Kind).Append('\t').Append(Escape(Value)).Append('\n');
            }
            File.WriteAllText(FilePath, B.ToString());
        }

        internal static void Clear()
        {
            prefs = null;
        }
    }

    public static partial class UnityHost
    {
        static partial void ResetMedia()
        {
            PlayerPrefs.Clear();
            Resources.Clear();
            Shader.Clear();
        }
    }
}
