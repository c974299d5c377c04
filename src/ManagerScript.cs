/*
 * Keeps the first ManagerScript object alive across scene loads and destroys any later copy.
 */
using UnityEngine;

public class ManagerScript : MonoBehaviour {
    private static ManagerScript instance = null;
    void Start() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else {
            Destroy(gameObject);
        }
    }
}
