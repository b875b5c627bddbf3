// Stand-in for Unity (UnityEngine): Camera, orthographic, looking at a 1080x1920 screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> All = new List<Camera>();

        public float orthographicSize { get; set; } = 5f;

        /// <summary>
        /// Any active, enabled camera counts here; Unity's Camera.main also requires the MainCamera
        /// tag.
        /// </summary>
        public static Camera main
        {
            get
            {
                All.RemoveAll(c => c == null);
                foreach (var c in All) if (c.isActiveAndEnabled) return c;
                return null;
            }
        }

        internal override void EngineAwake()
        {
            if (!All.Contains(this)) All.Add(this);
        }

        internal bool InView(Vector3 p)
        {
            Vector3 c = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * Screen.width / Screen.height;
            return p.x >= c.x - halfW && p.x <= c.x + halfW && p.y >= c.y - halfH && p.y <= c.y + halfH;
        }
    }
}
