// Stand-in for the ULocalization library (outside code): one table of texts, read from a
// "key,value" file per language (Localization/<language>/<name>.<ext>) that the caller's loader gives.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ULocalization
{
    public static class Localize
    {
        static readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        /// <summary>The language whose file was loaded, or null.</summary>
        public static string language { get; private set; }

        /// <summary>Keeps the first of language and its fallbacks whose file the loader gives.</summary>
        public static void Load(string name, string ext, string language, string[] fallbacks, Func<string, TextAsset> loader)
        {
            var tries = new List<string> { language };
            tries.AddRange(fallbacks);
            foreach (var lang in tries)
            {
                var asset = loader("Localization/" + lang + "/" + name + "." + ext);
                if (asset == null) continue;
                _values.Clear();
                foreach (var line in asset.text.Split('\n'))
                {
                    int comma = line.IndexOf(',');
                    if (comma > 0) _values[line.Substring(0, comma).Trim()] = line.Substring(comma + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
                Localize.language = lang;
                return;
            }
            Debug.LogError("No texts found for " + name + " in " + language);
        }

        /// <summary>The value, formatted with the args when there are any; a key it does not know comes back as it is.</summary>
        public static string GetValue(string key, params object[] args)
        {
            string value;
            if (!_values.TryGetValue(key, out value)) return key;
            return args.Length == 0 ? value : string.Format(value, args);
        }
    }
}
