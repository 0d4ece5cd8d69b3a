// Stand-in for the Unity engine's PlayerPrefs: values are held in memory, read on first use from
// PlayerPrefs.json in the working directory and written back to it by Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public static class PlayerPrefs {
        private const string FILE = "PlayerPrefs.json";

        private sealed class Values {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Values values;

        private static Values Stored {
            get {
                if(values == null) {
                    values = File.Exists(FILE) ? JsonSerializer.Deserialize<Values>(File.ReadAllText(FILE)) : new Values();
                }
                return values;
            }
        }

        /// <summary>
        /// Each type has its own dictionary here, so one key can hold an int and a float at once;
        /// Unity keeps one value per key.
        /// </summary>
        public static void SetInt(string key, int value) {
            Stored.ints[key] = value;
        }

        public static int GetInt(string key, int defaultValue) {
            return Stored.ints.GetValueOrDefault(key, defaultValue);
        }

        public static void SetFloat(string key, float value) {
            Stored.floats[key] = value;
        }

        public static float GetFloat(string key, float defaultValue) {
            return Stored.floats.GetValueOrDefault(key, defaultValue);
        }

        public static void SetString(string key, string value) {
            Stored.strings[key] = value;
        }

        public static string GetString(string key, string defaultValue) {
            return Stored.strings.GetValueOrDefault(key, defaultValue);
        }

        public static string GetString(string key) {
            return GetString(key, "");
        }

        public static bool HasKey(string key) {
            return Stored.ints.ContainsKey(key) || Stored.floats.ContainsKey(key) || Stored.strings.ContainsKey(key);
        }

        public static void DeleteAll() {
            values = new Values();
        }

        public static void Save() {
            File.WriteAllText(FILE, JsonSerializer.Serialize(Stored));
        }
    }
}
