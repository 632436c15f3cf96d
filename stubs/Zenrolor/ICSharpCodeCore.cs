// Stand-in for ICSharpCode.Core: logging to a file beside the program, the registered string resources,
// the ${res:key} string parser, the program folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Text.RegularExpressions;

namespace ICSharpCode.Core
{
    public static class LoggingService
    {
        private static readonly object _lock = new object();

        internal static void Write(string level, string category, object message, Exception exception)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2} {3}{4}", DateTime.Now, level, category, message,
                exception == null ? string.Empty : Environment.NewLine + exception);
            lock (_lock)
            {
                try { File.AppendAllText(Path.Combine(FileUtility.ApplicationRootPath, "Zenrolor.log"), line + Environment.NewLine); }
                catch (IOException) { }
            }
        }

        public static void Warn(object message) { Write("WARN", string.Empty, message, null); }
        public static void Error(object message) { Write("ERROR", string.Empty, message, null); }
        public static void Error(object message, Exception exception) { Write("ERROR", string.Empty, message, exception); }
    }

    public static class LoggingService<T>
    {
        public static void Debug(object message) { LoggingService.Write("DEBUG", typeof(T).Name, message, null); }
        public static void Info(object message) { LoggingService.Write("INFO", typeof(T).Name, message, null); }
        public static void Warn(object message) { LoggingService.Write("WARN", typeof(T).Name, message, null); }
        public static void Error(object message) { LoggingService.Write("ERROR", typeof(T).Name, message, null); }
        public static void Error(object message, Exception exception) { LoggingService.Write("ERROR", typeof(T).Name, message, exception); }
    }

    public static class ResourceService
    {
        private static readonly List<ResourceManager> _managers = new List<ResourceManager>();

        /// <summary>The host registers each plug-in's string resources at its start.</summary>
        public static void RegisterNeutralStrings(ResourceManager manager) { if (!_managers.Contains(manager)) _managers.Add(manager); }

        public static string GetString(string name)
        {
            foreach (var manager in _managers)
            {
                string value = manager.GetString(name);
                if (value != null) return value;
            }
            throw new ResourceNotFoundException(name);
        }
    }

    public class ResourceNotFoundException : Exception
    {
        public ResourceNotFoundException(string resource) : base("Resource not found : " + resource) { }
    }

    public static class StringParser
    {
        public static string Parse(string input)
        {
            if (input == null) return null;
            // Only ${res:key} tags are expanded here; ICSharpCode.Core's StringParser also expands
            // other tag kinds such as ${env:name}.
            return Regex.Replace(input, @"\$\{res:([^}]+)\}", m => ResourceService.GetString(m.Groups[1].Value));
        }
    }

    public static class FileUtility
    {
        public static string ApplicationRootPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }
    }
}
