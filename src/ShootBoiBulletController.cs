/*
 * Enemy bullet that aims at the player once in Start, then flies along its own right axis at a
 * speed set from outside.
 */
using UnityEngine;

public class ShootBoiBulletController : MonoBehaviour
{

    float moveSpeed;

    public void Start()
    {
        
        if (GameObject.FindGameObjectWithTag("Player"))
        {
            // The aim point is 0.515 above the player's origin; the self-destruct is scheduled
            // only when a player exists.
            transform.right = GameObject.FindGameObjectWithTag("Player").transform.position + new Vector3(0f, .515f, 0) - transform.position;
            Invoke("DestroyBullet", 5f);
        }

    }

    public void StartMovingTowardPlayer(float speed)
    {
        moveSpeed = speed;

    }

    public void Update()
    {
        transform.Translate(Vector2.right * moveSpeed * Time.deltaTime);
    }

    void DestroyBullet() {
        GetComponent<EnemyProjectileController>().DestroyEnemyProjectile();
    }

}
