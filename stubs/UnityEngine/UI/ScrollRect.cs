// Stand-in for Unity's UnityEngine.UI.ScrollRect: the viewport of a scroll view.
namespace UnityEngine.UI
{
    public class ScrollRect : Behaviour
    {
        public RectTransform viewport;
    }
}
