// Stand-in for Xamarin.Essentials SecureStorage: key/value pairs kept in a file in the
// app's data folder (DeviceStandIn.AppDataDirectory), so they survive a restart of the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Key/value store of the device (the keystore-backed preferences on Android).
    /// </summary>
    public static class SecureStorage
    {
        private static readonly KeyValueFile _file = new KeyValueFile("SecureStorage.txt");

        public static Task<string> GetAsync(string key) => Task.FromResult(_file.Get(key));

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            _file.Set(key, value);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns true when the key was there.
        /// </summary>
        public static bool Remove(string key) => _file.Remove(key);
    }

    /// <summary>
    /// A file of key/value lines (both Base64) in the app data folder, read and rewritten on each call.
    /// </summary>
    internal class KeyValueFile
    {
        private static readonly object _lock = new object();
        private readonly string _name;

        public KeyValueFile(string name)
        {
            _name = name;
        }

        private string FilePath => Path.Combine(DeviceStandIn.AppDataDirectory, _name);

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
                bool removed = values.Remove(key);
                if (removed)
                {
                    Save(values);
                }
                return removed;
            }
        }

        private Dictionary<string, string> Load()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (var line in File.ReadAllLines(FilePath).Where(l => l.Contains('\t')))
                {
                    var parts = line.Split('\t');
                    values[Decode(parts[0])] = Decode(parts[1]);
                }
            }
            return values;
        }

        private void Save(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(DeviceStandIn.AppDataDirectory);
            string temp = FilePath + ".tmp";
            File.WriteAllLines(temp, values.Select(v => Encode(v.Key) + "\t" + Encode(v.Value)));
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
            File.Move(temp, FilePath);
        }

        private static string Encode(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        private static string Decode(string text) => Encoding.UTF8.GetString(Convert.FromBase64String(text));
    }
}
