// Stand-in for SmartLocalization (SmartLocalization): texts by key from Resources/Language.<code>.txt (key=value lines).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        static LanguageManager instance;

        public static event Action LanguageChanged;

        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        static LanguageManager()
        {
            // Host.Reset drops the loaded instance and every LanguageChanged handler, so the next
            // Instance access loads "en" again; this reset hook exists only in this stub.
            Host.Resetting += () =>
            {
                instance = null;
                LanguageChanged = null;
            };
        }

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.Load("en");
                }
                return instance;
            }
        }

        // The text, or the key itself when the loaded language has no such key.
        public string GetTextValue(string key)
        {
            string value;
            if (key != null && texts.TryGetValue(key, out value))
            {
                return value;
            }
            return key;
        }

        public void ChangeLanguage(string languageCode)
        {
            Load(languageCode);
            if (LanguageChanged != null)
            {
                LanguageChanged();
            }
        }

        // One "key=value" per line; the key is kept as written, "\n" in a value is a newline, lines starting with # are comments.
        void Load(string languageCode)
        {
            texts.Clear();
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);

            TextAsset file = Resources.Load("Language." + languageCode) as TextAsset;
            if (file == null)
            {
                Debug.LogWarning("SmartLocalization: no language file Resources/Language." + languageCode + ".txt");
                return;
            }

            foreach (string raw in file.text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                int equals = line.IndexOf('=');
                if (line.StartsWith("#") || equals <= 0)
                {
                    continue;
                }
                texts[line.Substring(0, equals)] = line.Substring(equals + 1).Replace("\\n", "\n");
            }
        }
    }

    public class SmartCultureInfo
    {
        public string languageCode;

        internal SmartCultureInfo(string languageCode)
        {
            this.languageCode = languageCode;
        }
    }
}
