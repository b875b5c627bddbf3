// Stand-in for Unity (UnityEngine): Debug, logging to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static string Str(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Console.WriteLine(Str(message));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + Str(message));
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }
}
