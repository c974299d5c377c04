// Stand-in for Unity Standard Assets' camera image effects (UnityStandardAssets.ImageEffects): components that are only switched on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : Behaviour { }

    public class NoiseAndScratches : Behaviour { }

    public class Grayscale : Behaviour { }
}
