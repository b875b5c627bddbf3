// Stand-in for Unity (UnityEngine.UI): Selectable, Button, Slider and InputField.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        // Not interactable when switched off itself or by an enclosing CanvasGroup.
        internal bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g != null && g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // A click the host delivers: only an active, enabled and interactable button answers.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        float min, max = 1f, current;

        public float value { get => current; set => current = Clamp(value); }

        float Clamp(float v) => Mathf.Clamp(v, min, max);
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
