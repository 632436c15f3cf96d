// Stand-in for ICSharpCode.Core: logging, string resources, string parser, file utility.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;

namespace ICSharpCode.Core
{
    public static class LoggingService
    {
        public static void Warn(object message) { }
        public static void Error(object message) { }
        public static void Error(object message, Exception exception) { }
    }
    public static class LoggingService<T>
    {
        public static void Debug(object message) { }
        public static void Info(object message) { }
        public static void Warn(object message) { }
        public static void Error(object message) { }
        public static void Error(object message, Exception exception) { }
    }
    public static class ResourceService
    {
        public static string GetString(string name) { return name; }
    }
    public static class StringParser
    {
        public static string Parse(string input) { return input; }
    }
    public static class FileUtility
    {
        public static string ApplicationRootPath { get { return null; } }
    }
}
