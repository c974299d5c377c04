/*
 * Declares DisplayController as a MonoBehaviour with no fields or methods in the engine namespace.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MoreMountains.InfiniteRunnerEngine;
using Newtonsoft.Json;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class DisplayController : MonoBehaviour
    {

    }
}
