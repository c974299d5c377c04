using UnityEngine;

public class DeviceController : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		// Hidden on its first frame; it only shows if re-enabled later.
		gameObject.SetActive(false);
	}
	

}
