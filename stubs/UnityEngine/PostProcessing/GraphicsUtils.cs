// Stand-in for the post-processing stack's UnityEngine.PostProcessing.GraphicsUtils: destroying the materials it made.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}
