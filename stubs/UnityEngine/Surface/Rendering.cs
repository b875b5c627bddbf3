// Stand-in for Unity (UnityEngine): Renderer, SpriteRenderer, TrailRenderer, Sprite, MaterialPropertyBlock, Shader, ParticleSystem.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool rendererEnabled = true;
        bool visible;
        int lastFrame = -1;
        MaterialPropertyBlock block = new MaterialPropertyBlock();

        public int sortingOrder { get; set; }

        public bool enabled
        {
            get => rendererEnabled;
            set
            {
                rendererEnabled = value;
                if (!value && visible) { visible = false; Send("OnBecameInvisible"); }
            }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.CopyFrom(block);
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) block.Clear(); else block.CopyFrom(properties);
        }

        // Visibility follows the renderer's position against Camera.main's orthographic view.
        internal override void EngineUpdate()
        {
            int frame = Time.frameCount;
            // A gap means the object was inactive: it starts over as not seen.
            if (lastFrame >= 0 && frame - lastFrame > 1) visible = false;
            lastFrame = frame;
            var cam = Camera.main;
            bool now = rendererEnabled && cam != null && cam.InView(transform.position);
            if (now == visible) return;
            visible = now;
            Send(now ? "OnBecameVisible" : "OnBecameInvisible");
        }

        static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

        void Send(string message)
        {
            foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
            {
                if (mb == null) continue;
                var type = mb.GetType();
                if (!Messages.TryGetValue((type, message), out var m))
                {
                    for (var t = type; t != null && m == null; t = t.BaseType)
                        m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    Messages[(type, message)] = m;
                }
                if (m == null) continue;
                try { m.Invoke(mb, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public bool emitting { get; set; } = true;
    }

    public class Sprite : Object
    {
        public Sprite() { }
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();

        /// <summary>
        /// Only colors can be stored here, while Unity's block also holds floats, vectors, textures
        /// and matrices.
        /// </summary>
        public void SetColor(int nameID, Color value) => values[nameID] = value;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void Clear() => values.Clear();

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            values.Clear();
            foreach (var kv in other.values) values[kv.Key] = kv.Value;
        }
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            lock (Ids)
            {
                // IDs here count up from 1 in the order names are first asked for, so they differ
                // from the values Unity's own PropertyToID gives.
                if (!Ids.TryGetValue(name, out int id)) Ids[name] = id = Ids.Count + 1;
                return id;
            }
        }
    }

    // Plays nothing; it only keeps whether it plays and for how long (duration + startLifetime, scaled time).
    public class ParticleSystem : Component
    {
        bool playing;
        float startedAt;

        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public bool isPlaying => playing && (loop || Time.time < startedAt + duration + startLifetime);

        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
    }
}
