// Stand-in for Unity's UnityEngine.Rendering namespace, which CharactersController imports; nothing in it is called.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
