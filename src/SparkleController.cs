/*
 * Spawns a pickup sparkle as a child of sparkleTransform, placed at its local origin.
 */
using UnityEngine;

public class SparkleController : MonoBehaviour {

    public GameObject pickupSparkle; 
    public Transform sparkleTransform;

    public void PickupSparkle() {

        GameObject sparkle = Instantiate(pickupSparkle);
        sparkle.transform.SetParent(sparkleTransform);
        sparkle.transform.localPosition = Vector3.zero;

    }

}
