// Stand-in for Odin Inspector (Sirenix): serialized base classes as plain bases, the ForEach extension, the Serialization namespace.
using System;
using System.Collections.Generic;

namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : UnityEngine.MonoBehaviour { }
    public class SerializedScriptableObject : UnityEngine.ScriptableObject { }
}

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
            return source;
        }
    }
}

namespace Sirenix.Serialization
{
    internal static class NamespacePlaceholder { }
}
