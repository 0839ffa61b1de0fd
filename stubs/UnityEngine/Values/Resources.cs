// Stand-in for the Unity engine (UnityEngine): Resources and TextAsset, text files under <dataPath>/Resources.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        string content;

        internal TextAsset(string text)
        {
            content = text;
        }

        public string text { get { return content; } }
    }

    public static class Resources
    {
        // Resources/<path>.txt read as a TextAsset named after the file, or null when there is none.
        public static Object Load(string path)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
            if (!File.Exists(file))
            {
                return null;
            }
            TextAsset asset = new TextAsset(File.ReadAllText(file));
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }
}
