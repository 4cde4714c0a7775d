// Stands in for Xamarin.Essentials' Preferences and SecureStorage: values are kept in JSON files under
// the user's local application data folder (wellbeing-stand-in/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly JsonFileStore Store = new JsonFileStore("preferences.json");

        public static bool Get(string key, bool defaultValue)
        {
            var value = Store.Get(key);
            return value == null ? defaultValue : bool.Parse(value);
        }

        public static void Set(string key, bool value)
        {
            Store.Set(key, value.ToString());
        }
    }

    public static class SecureStorage
    {
        private static readonly JsonFileStore Store = new JsonFileStore("securestorage.json");

        /// <summary>
        /// Null when the key has no value.
        /// </summary>
        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(Store.Get(key));
        }

        public static Task SetAsync(string key, string value)
        {
            Store.Set(key, value);
            return Task.CompletedTask;
        }

        /// <summary>
        /// True when the key had a value.
        /// </summary>
        public static bool Remove(string key)
        {
            return Store.Remove(key);
        }

        public static void RemoveAll()
        {
            Store.Clear();
        }
    }

    /// <summary>
    /// Whose changes reach the files: the phone stand-in says no for the work of an app that has
    /// stopped, as nothing of a phone's ended process writes any more.
    /// </summary>
    public static class StoreWrites
    {
        public static Func<bool> Allowed { get; set; } = () => true;

        /// <summary>
        /// Where the phone keeps its files: wellbeing-stand-in/ under the user's local application data folder.
        /// </summary>
        public static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "wellbeing-stand-in");
    }

    /// <summary>
    /// A string dictionary in one JSON file, read on every access and written after every change.
    /// </summary>
    internal class JsonFileStore
    {
        private readonly string _path;
        private readonly object _lock = new object();

        public JsonFileStore(string fileName)
        {
            _path = Path.Combine(StoreWrites.Folder, fileName);
        }

        public string Get(string key)
        {
            lock (_lock)
            {
                return Load().TryGetValue(key, out var value) ? value : null;
            }
        }

        public void Set(string key, string value)
        {
            lock (_lock)
            {
                var values = Load();
                values[key] = value;
                Save(values);
            }
        }

        public bool Remove(string key)
        {
            lock (_lock)
            {
                var values = Load();
                var removed = values.Remove(key);
                Save(values);
                return removed;
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                Save(new Dictionary<string, string>());
            }
        }

        private Dictionary<string, string> Load()
        {
            return File.Exists(_path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_path))
                : new Dictionary<string, string>();
        }

        private void Save(Dictionary<string, string> values)
        {
            if (!StoreWrites.Allowed()) return;
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
