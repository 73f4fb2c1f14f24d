// Stand-in for GarmeNoDroid/src/DependencyServices/StoreToLocal.cs (bool flags in Android's
// shared preferences): keeps them in StoreToLocal.json in the app's local data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using GarmeNo.Host.DependencyServices;
using GarmeNo.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(StoreToLocal))]
namespace GarmeNo.Host.DependencyServices
{
    public class StoreToLocal : IStoreToLocal
    {
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "StoreToLocal.json");

        static Dictionary<string, bool> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, bool>>(File.ReadAllText(FilePath))
            : new Dictionary<string, bool>();

        public void SaveStored(bool value, string key)
        {
            var flags = Load();
            flags[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(flags));
        }

        // A key never saved reads as false.
        public bool IsStored(string key) => Load().TryGetValue(key, out var value) && value;
    }
}
