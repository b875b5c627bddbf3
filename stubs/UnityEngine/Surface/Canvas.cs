// Stand-in for Unity (UnityEngine): Canvas and CanvasGroup.
namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        float groupAlpha = 1f;

        public float alpha { get => groupAlpha; set => groupAlpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
    }
}
