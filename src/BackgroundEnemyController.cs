/*
 * Each time the object is enabled, it gets a random speed and a random uniform scale.
 */
using UnityEngine;

public class BackgroundEnemyController : MonoBehaviour
{
    public float minSpeed, maxSpeed;
    public float minScale, maxScale;

    private void OnEnable()
    {
        float randomSpeed = Random.Range(minSpeed, maxSpeed);
        GetComponent<MoreMountains.InfiniteRunnerEngine.MovingObject>().Speed = randomSpeed;

        float randomScale = Random.Range(minScale, maxScale);
        // Z stays 1, so only x and y are scaled.
        transform.localScale = new Vector3(randomScale, randomScale, 1.0f);
    }
}
