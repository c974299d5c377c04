using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class LoginMenuControllerAB : MonoBehaviour
{

}
