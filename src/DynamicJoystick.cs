/*
 * Joystick whose background jumps to the press point and is dragged along when the handle goes
 * past a threshold. On release it either returns to its starting spot and stays visible, or hides,
 * depending on the JoyStickOn setting.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;

public class DynamicJoystick : Joystick {
    
    [SerializeField] private float moveThreshold = 1;
    
    private Vector2 backGroundOriginalPos;

    public float MoveThreshold {
        get { return moveThreshold; }
        set { moveThreshold = Mathf.Abs(value); }
    }

    protected override void Start()
    {
        backGroundOriginalPos = background.transform.localPosition;
        // Assigning through the setter turns a negative inspector value into a positive one.
        MoveThreshold = moveThreshold;
        base.Start();
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        background.anchoredPosition = ScreenPointToAnchoredPosition( eventData.position );
        background.gameObject.SetActive(true);
        base.OnPointerDown(eventData);
    }
    
    public override void OnPointerUp(PointerEventData eventData)
    {
        if (Singleton<GameManager>.Instance.gd.tData.JoyStickOn)
        {
            background.transform.localPosition = backGroundOriginalPos;

        }
        else
        {
            background.gameObject.SetActive(false);
        }

        base.OnPointerUp(eventData);
    }

    protected override void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        // Example: with threshold 1 and magnitude 1.5, the background moves 0.5 × radius along the
        // input direction, so it trails the finger.
        if (magnitude > moveThreshold)
        {
            Vector2 difference = normalised * (magnitude - moveThreshold) * radius;
            background.anchoredPosition += difference;
        }
        // Base gets the unchanged magnitude after the background has already moved.
        base.HandleInput(magnitude, normalised, radius, cam);
    }
}
