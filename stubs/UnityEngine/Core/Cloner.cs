// Stand-in for Unity (UnityEngine): Instantiate's deep copy of a GameObject tree with references remapped to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static T Clone<T>(T original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            var memo = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (root == null)
            {
                var copy = original.ShallowCopy();
                memo[original] = copy;
                CopyFields(original, copy, memo, original.GetType(), typeof(object));
                copy.name = original.name + "(Clone)";
                return (T)(object)copy;
            }
            EngineHost.Suspend();
            try
            {
                var srcGos = root.transform.Walk();
                foreach (var g in srcGos)
                {
                    var ng = new GameObject(g.name, g.transform is RectTransform) { tag = g.tag, layer = g.layer };
                    ng.SetActiveQuiet(g.activeSelf);
                    memo[g] = ng;
                    memo[g.transform] = ng.transform;
                    for (int i = 1; i < g.components.Count; i++)
                    {
                        var c = g.components[i];
                        if (c.destroyed) continue;
                        Component nc;
                        try { nc = (Component)Activator.CreateInstance(c.GetType(), true); }
                        catch (MissingMethodException) { nc = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType()); }
                        nc.go = ng;
                        ng.components.Add(nc);
                        EngineHost.Track(nc);
                        memo[c] = nc;
                    }
                }
                foreach (var g in srcGos)
                {
                    var ng = (GameObject)memo[g];
                    Transform st = g.transform, nt = ng.transform;
                    nt.lp = st.lp; nt.lr = st.lr; nt.ls = st.ls;
                    if (st is RectTransform sr && nt is RectTransform nr) { nr.sizeDelta = sr.sizeDelta; nr.anchorMin = sr.anchorMin; nr.anchorMax = sr.anchorMax; nr.pivot = sr.pivot; }
                    if (g != root) { var np = (Transform)memo[st.parentT]; nt.parentT = np; np.children.Add(nt); }
                    CopyFields(st, nt, memo, st.GetType(), typeof(RectTransform));
                    for (int i = 1; i < g.components.Count; i++)
                    {
                        var c = g.components[i];
                        if (!memo.TryGetValue(c, out var nc)) continue;
                        if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                        CopyFields(c, nc, memo, c.GetType(), typeof(MonoBehaviour));
                    }
                }
                var newRoot = (GameObject)memo[root];
                newRoot.name = root.name + "(Clone)";
                if (parent != null) newRoot.transform.SetParent(parent, worldSpace);
                if (pos.HasValue) { newRoot.transform.position = pos.Value; newRoot.transform.rotation = rot.Value; }
                foreach (var g in srcGos)
                    for (int i = 1; i < g.components.Count; i++)
                        if (memo.TryGetValue(g.components[i], out var nc))
                            try { ((Component)nc).EngineOnCloned(g.components[i]); } catch (Exception e) { EngineHost.Log(e); }
                EngineHost.RefreshTree(newRoot);
                return (T)memo[original];
            }
            finally { EngineHost.Resume(); }
        }

        // Copies the fields declared below 'stop' (exclusive). Game types copy what Unity serializes; engine types copy all.
        static void CopyFields(object src, object dst, Dictionary<object, object> memo, Type type, Type stop)
        {
            foreach (var f in Fields(type, stop)) f.SetValue(dst, CopyValue(f.GetValue(src), memo));
        }

        static FieldInfo[] Fields(Type type, Type stop)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var arr)) return arr;
                var l = new List<FieldInfo>();
                for (var t = type; t != null && t != stop && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)) || (f.IsInitOnly && t.Assembly != engine)) continue;
                        // Any public field of a game type is copied whatever its type, so the
                        // clone receives Dictionary fields, delegate fields and fields holding
                        // plain classes without [Serializable]. Unity's Instantiate does not
                        // serialize those fields, so they keep the values the clone's own field
                        // initializers give.
                        bool serialized = t.Assembly == engine || f.IsPublic || HasAttr(f, "SerializeFieldAttribute") || HasAttr(f, "OdinSerializeAttribute");
                        if (serialized) l.Add(f);
                    }
                return fieldCache[type] = l.ToArray();
            }
        }

        static bool HasAttr(FieldInfo f, string name) { foreach (var a in f.GetCustomAttributes(true)) if (a.GetType().Name == name) return true; return false; }

        static object CopyValue(object v, Dictionary<object, object> memo)
        {
            // A null field stays null in the clone. Unity's serializer instead fills a null field
            // of a serializable plain class with a new instance.
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type || t.IsValueType) return v;
            // Through the memo, two fields that point at one plain object end up sharing one copy.
            // Unity's serializer, without [SerializeReference], gives each such field its own
            // separate copy.
            if (memo.TryGetValue(v, out var done)) return done;
            if (v is Object) return v; // outside the copied tree: an asset or a scene object, kept as-is
            if (t.IsDefined(typeof(EngineSharedAttribute), true) || v is MemberInfo || v is System.IO.Stream) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                memo[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), memo), i);
                return na;
            }
            if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                memo[v] = nd;
                foreach (DictionaryEntry e in d) nd[CopyValue(e.Key, memo)] = CopyValue(e.Value, memo);
                return nd;
            }
            if (v is IList li && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nl = (IList)Activator.CreateInstance(t);
                memo[v] = nl;
                foreach (var e in li) nl.Add(CopyValue(e, memo));
                return nl;
            }
            if (v is IEnumerable en && t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var add = t.GetMethod("Add", t.GetGenericArguments());
                if (add != null)
                {
                    var nc = Activator.CreateInstance(t);
                    memo[v] = nc;
                    foreach (var e in en) add.Invoke(nc, new[] { CopyValue(e, memo) });
                    return nc;
                }
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return v;
            var copy = RuntimeHelpers.GetUninitializedObject(t);
            memo[v] = copy;
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CopyValue(f.GetValue(v), memo));
            return copy;
        }
    }
}
