// Stand-in for Unity (UnityEngine.UI): CanvasScaler and the layout components; they lay nothing out.
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour { }

    public abstract class LayoutGroup : MonoBehaviour { }

    public class HorizontalLayoutGroup : LayoutGroup { }

    public class VerticalLayoutGroup : LayoutGroup { }

    public class ContentSizeFitter : MonoBehaviour { }
}
