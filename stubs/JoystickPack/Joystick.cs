// Stand-in for Joystick Pack: the abstract Joystick base doing the input maths (pointer offset from the background over its radius).
using UnityEngine;
using UnityEngine.EventSystems;

// Coordinates: this host has no canvas scaling, so screen points are canvas units. The background's anchored
// position is relative to its parent's position: anchored = screen - parent.position, and back.
public abstract class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [SerializeField] private float handleRange = 1;
    [SerializeField] private float deadZone = 0;
    [SerializeField] protected RectTransform background = null;
    [SerializeField] private RectTransform handle = null;

    private Vector2 input = Vector2.zero;

    /// <summary>
    /// Horizontal and Vertical return the raw input here, while Joystick Pack's versions can also
    /// lock an axis through AxisOptions and snap values; this stub has neither.
    /// </summary>
    public float Horizontal => input.x;
    public float Vertical => input.y;
    public Vector2 Direction => new Vector2(Horizontal, Vertical);
    public float HandleRange { get => handleRange; set => handleRange = Mathf.Abs(value); }
    public float DeadZone { get => deadZone; set => deadZone = Mathf.Abs(value); }

    protected virtual void Start()
    {
        HandleRange = handleRange;
        DeadZone = deadZone;
        if (handle != null) handle.anchoredPosition = Vector2.zero;
    }

    public virtual void OnPointerDown(PointerEventData eventData) => OnDrag(eventData);

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 center = AnchoredToScreenPoint(background.anchoredPosition);
        Vector2 radius = background.sizeDelta / 2f;
        Vector2 offset = eventData.position - center;
        input = new Vector2(radius.x != 0 ? offset.x / radius.x : 0, radius.y != 0 ? offset.y / radius.y : 0);
        // The camera is always null here, whereas Joystick Pack passes the canvas camera when the
        // canvas renders in screen-space-camera mode.
        HandleInput(input.magnitude, input.normalized, radius, null);
        if (handle != null) handle.anchoredPosition = new Vector2(input.x * radius.x * handleRange, input.y * radius.y * handleRange);
    }

    protected virtual void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (magnitude <= deadZone) input = Vector2.zero;
        else if (magnitude > 1) input = normalised;
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        input = Vector2.zero;
        if (handle != null) handle.anchoredPosition = Vector2.zero;
    }

    protected Vector2 ScreenPointToAnchoredPosition(Vector2 screenPosition) => screenPosition - ReferencePoint();

    private Vector2 AnchoredToScreenPoint(Vector2 anchored) => anchored + ReferencePoint();

    private Vector2 ReferencePoint()
    {
        Transform reference = background != null && background.parent != null ? background.parent : transform;
        return (Vector2)reference.position;
    }
}
