// Stand-in for Unity (UnityEngine): plain 2D physics (bodies moved by velocity and gravity, trigger overlaps and their
// messages, the layer collision matrix).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public sealed class Rigidbody2D : Component
    {
        internal Vector2 force;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public bool simulated { get; set; } = true;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) { var rb = t.gameObject.GetComponent<Rigidbody2D>(); if (rb != null) return rb; } return null; }
        }
        internal Vector2 Center => transform.TransformPoint(offset);
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * MathF.Max(MathF.Abs(s.x), MathF.Abs(s.y)); } }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal Vector2 Half { get { var s = transform.lossyScale; return new Vector2(MathF.Abs(size.x * s.x), MathF.Abs(size.y * s.y)) / 2f; } }
        internal float Angle => transform.eulerAngles.z * Mathf.Deg2Rad;
    }

    public static class Physics2D
    {
        // The project's layer collision matrix: bit b of ignored[a] set means layers a and b never meet.
        internal static readonly uint[] ignored = new uint[32];
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignored[layer1] |= 1u << layer2; ignored[layer2] |= 1u << layer1; }
            else { ignored[layer1] &= ~(1u << layer2); ignored[layer2] &= ~(1u << layer1); }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (ignored[layer1] & (1u << layer2)) != 0;
    }

    internal static class Physics2DWorld
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static void Reset()
        {
            touching.Clear();
            Array.Clear(Physics2D.ignored);
            Physics2D.gravity = new Vector2(0, -9.81f);
        }

        internal static void Step(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!rb.simulated || rb.bodyType == RigidbodyType2D.Static) { rb.force = Vector2.zero; continue; }
                if (rb.bodyType == RigidbodyType2D.Dynamic) rb.velocity += (rb.force / rb.mass + Physics2D.gravity * rb.gravityScale) * dt;
                rb.force = Vector2.zero;
                if (rb.velocity != Vector2.zero) rb.transform.position += (Vector3)(rb.velocity * dt);
                if (rb.angularVelocity != 0) rb.transform.Rotate(0, 0, rb.angularVelocity * dt);
            }
            var cols = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>()) if (c.enabled) cols.Add(c);
            var now = new HashSet<(Collider2D, Collider2D)>();
            var sh = new Shape[cols.Count];
            for (int i = 0; i < cols.Count; i++) sh[i] = new Shape(cols[i]);
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    // Pairs in which neither collider is a trigger are skipped, so solid colliders
                    // pass through each other and no OnCollisionEnter2D, OnCollisionStay2D or
                    // OnCollisionExit2D messages are ever sent, unlike Unity, which resolves such
                    // contacts and reports them.
                    if (!cols[i].isTrigger && !cols[j].isTrigger) continue;
                    if (Physics2D.GetIgnoreLayerCollision(cols[i].gameObject.layer, cols[j].gameObject.layer)) continue;
                    if (sh[i].rb == null && sh[j].rb == null) continue;
                    if (sh[i].rb != null && sh[i].rb == sh[j].rb) continue;
                    if (Overlap(sh[i], sh[j])) now.Add(Key(cols[i], cols[j]));
                }
            var before = touching;
            touching = now;
            foreach (var p in now)
            {
                bool stay = before.Contains(p);
                Send(p.Item1, p.Item2, stay ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (var p in before) if (!now.Contains(p)) Send(p.Item1, p.Item2, "OnTriggerExit2D");
        }

        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

        static void Send(Collider2D a, Collider2D b, string msg)
        {
            // A collider disabled or deactivated by an earlier callback of this step gets no more enter/stay calls.
            if (msg != "OnTriggerExit2D" && (!a || !b || !a.isActiveAndEnabled || !b.isActiveAndEnabled)) return;
            Deliver(a, b, msg);
            Deliver(b, a, msg);
        }
        static void Deliver(Collider2D self, Collider2D other, string msg)
        {
            if (!self || !other) return;
            EngineHost.SendMessageToGameObject(self.gameObject, msg, other);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject && rb) EngineHost.SendMessageToGameObject(rb.gameObject, msg, other);
        }

        // A collider's world shape for this step: a circle (radius > 0) or an oriented box (half extents, angle).
        struct Shape
        {
            public Vector2 c, half; public float r, ang; public Rigidbody2D rb;
            public Shape(Collider2D col)
            {
                c = col.Center; half = default; r = 0; ang = 0;
                var body = col.attachedRigidbody; rb = body != null && body.simulated ? body : null;
                if (col is CircleCollider2D cc) r = cc.WorldRadius;
                else if (col is BoxCollider2D bc) { half = bc.Half; ang = bc.Angle; }
            }
        }

        static bool Overlap(Shape a, Shape b)
        {
            if (a.r > 0 && b.r > 0) { float r = a.r + b.r; return (a.c - b.c).sqrMagnitude <= r * r; }
            if (a.r > 0) return CircleBox(a, b);
            if (b.r > 0) return CircleBox(b, a);
            return BoxBox(a, b);
        }

        static Vector2 Rot(Vector2 v, float ang) { float c = MathF.Cos(ang), s = MathF.Sin(ang); return new Vector2(c * v.x - s * v.y, s * v.x + c * v.y); }

        static bool CircleBox(Shape c, Shape b)
        {
            var local = Rot(c.c - b.c, -b.ang);
            var closest = new Vector2(Mathf.Clamp(local.x, -b.half.x, b.half.x), Mathf.Clamp(local.y, -b.half.y, b.half.y));
            return (local - closest).sqrMagnitude <= c.r * c.r;
        }

        static bool BoxBox(Shape a, Shape b)
        {
            Vector2 ax1 = Rot(Vector2.right, a.ang), ay1 = Rot(Vector2.up, a.ang), ax2 = Rot(Vector2.right, b.ang), ay2 = Rot(Vector2.up, b.ang);
            Vector2 d = b.c - a.c;
            foreach (var ax in new[] { ax1, ay1, ax2, ay2 })
            {
                float ra = a.half.x * MathF.Abs(Vector2.Dot(ax1, ax)) + a.half.y * MathF.Abs(Vector2.Dot(ay1, ax));
                float rb = b.half.x * MathF.Abs(Vector2.Dot(ax2, ax)) + b.half.y * MathF.Abs(Vector2.Dot(ay2, ax));
                if (MathF.Abs(Vector2.Dot(d, ax)) > ra + rb) return false;
            }
            return true;
        }
    }
}
