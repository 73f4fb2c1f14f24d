// Stand-in for Xam.Plugins.Settings (not served by NuGet here): only the members the app calls.
// Values persist to Settings.json in the app's local data folder, as the plugin keeps them in the
// phone's shared preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        int GetValueOrDefault(string key, int defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        bool AddOrUpdateValue(string key, int value, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();

        class FileSettings : ISettings
        {
            readonly object sync = new object();

            // Read on every call: the folder follows HOME, which each run may point elsewhere.
            static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Settings.json");

            Dictionary<string, string> Load() => File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();

            string Get(string key)
            {
                lock (sync)
                    return Load().TryGetValue(key, out var value) ? value : null;
            }

            bool Set(string key, string value)
            {
                lock (sync)
                {
                    var values = Load();
                    values[key] = value;
                    File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
                    return true;
                }
            }

            /// <summary>
            /// The fileName argument is ignored in this stub, so every key goes to the one
            /// Settings.json. The plugin keeps a separate store for each fileName, so the same key
            /// under two file names holds two values there but one value here.
            /// </summary>
            public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Get(key) ?? defaultValue;

            public int GetValueOrDefault(string key, int defaultValue, string fileName = null) =>
                int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;

            public bool AddOrUpdateValue(string key, string value, string fileName = null) => Set(key, value);

            public bool AddOrUpdateValue(string key, int value, string fileName = null) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
