// Stand-in for MelonLoader, the mod loader that runs inside the game: the mod base class, the
// MelonInfo attribute it finds mods by, the console logger and the saved preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace MelonLoader
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class MelonInfoAttribute : Attribute
    {
        public Type SystemType { get; }
        public string Name { get; }
        public string Version { get; }
        public string Author { get; }
        public MelonInfoAttribute(Type type, string name, string version, string author)
        {
            SystemType = type; Name = name; Version = version; Author = author;
        }
    }

    public abstract class MelonMod
    {
        MelonLogger.Instance _logger;
        // Named from the MelonInfo of the mod's assembly.
        public MelonLogger.Instance LoggerInstance =>
            _logger ??= new MelonLogger.Instance(GetType().Assembly.GetCustomAttribute<MelonInfoAttribute>()?.Name ?? GetType().Name);
        public virtual void OnInitializeMelon() { }
        public virtual void OnUpdate() { }
        public virtual void OnGUI() { }
    }

    public static class MelonLogger
    {
        // One line each on standard output, with the mod's name, as the loader's console shows them.
        public sealed class Instance
        {
            readonly string _name;
            public Instance(string name) { _name = name; }
            /// <summary>
            /// MelonLoader also puts a timestamp before each line and writes it to its log file;
            /// this stub prints only the name and the text.
            /// </summary>
            public void Msg(string text) => Console.WriteLine("[" + _name + "] " + text);
            public void Warning(string text) => Console.WriteLine("[" + _name + "] [Warning] " + text);
            public void Error(string text) => Console.WriteLine("[" + _name + "] [Error] " + text);
        }
    }

    public static class MelonPreferences
    {
        static readonly Dictionary<string, MelonPreferences_Category> Categories = new Dictionary<string, MelonPreferences_Category>();
        public static MelonPreferences_Category GetCategory(string id) => Categories.TryGetValue(id, out var c) ? c : null;
        public static MelonPreferences_Category CreateCategory(string id, string displayName) =>
            GetCategory(id) ?? (Categories[id] = new MelonPreferences_Category(id));
    }

    public sealed class MelonPreferences_Category
    {
        readonly string _id;
        readonly Dictionary<string, object> _entries = new Dictionary<string, object>();
        internal MelonPreferences_Category(string id) { _id = id; }

        // The value saved under [Category] as "Id = value" in UserData/MelonPreferences.cfg, else the default.
        public MelonPreferences_Entry<T> CreateEntry<T>(string id, T defaultValue, string displayName, string description)
        {
            if (_entries.TryGetValue(id, out var made)) return (MelonPreferences_Entry<T>)made;
            var entry = new MelonPreferences_Entry<T> { Value = defaultValue };
            string file = Path.Combine(Utils.MelonEnvironment.UserDataDirectory, "MelonPreferences.cfg");
            string section = null;
            if (File.Exists(file))
                foreach (string raw in File.ReadAllLines(file))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2).Trim();
                    else if (section == _id && line.IndexOf('=') > 0 && line.Substring(0, line.IndexOf('=')).Trim() == id)
                        entry.Value = (T)Convert.ChangeType(line.Substring(line.IndexOf('=') + 1).Trim().Trim('"'), typeof(T), CultureInfo.InvariantCulture);
                }
            // The entry lives only in memory: this stub never writes MelonPreferences.cfg, while
            // MelonLoader saves its preferences to that file.
            _entries[id] = entry;
            return entry;
        }
    }

    public sealed class MelonPreferences_Entry<T>
    {
        public T Value { get; set; }
    }
}

namespace MelonLoader.Utils
{
    public static class MelonEnvironment
    {
        /// <summary>
        /// This stub takes the working directory; MelonLoader puts UserData in the game's folder.
        /// </summary>
        public static string UserDataDirectory => Path.Combine(Directory.GetCurrentDirectory(), "UserData");
    }
}
