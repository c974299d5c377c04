// Stand-in for Unity's UnityEngine.Canvas: the stand-in has no deferred layout, so a forced update has nothing left to do.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }
}
