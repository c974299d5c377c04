/*
 * Moves a projectile along its own right axis at a fixed speed. StartShooting sets the speed and,
 * for spread slots 0 and 1, shifts the projectile one unit up or down and turns it 13.5 degrees;
 * other slots fly unchanged.
 */
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;

public class TriBoiBulletController : MonoBehaviour
{
    private float moveSpeed;

    public void StartShooting(float speed, int spreadSlot) {
        moveSpeed = speed;
        if (spreadSlot == 0) {
            transform.position += new Vector3(0, 1);
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z - 13.5f);
        } else if (spreadSlot == 1) {
            transform.position += new Vector3(0, -1);
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + 13.5f);
        }
    }

    public void Update() {
        transform.Translate(Vector2.right * moveSpeed * Time.deltaTime);
    }

    public void DestroyBullet() {
        Destroy(gameObject);
    }
}
