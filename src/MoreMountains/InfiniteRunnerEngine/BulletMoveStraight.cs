/*
 * Moves a bullet right at its Bullets speed. The bullet is destroyed once it has travelled its
 * distance, or when it hits an enemy, which takes random damage.
 */
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class BulletMoveStraight : MonoBehaviour
    {
        private Bullets bullet;
        private Vector2 startPos;

        void OnEnable () 
        {
            startPos = transform.position;
            bullet = GetComponent<AmmoHolder>().bullet;
        }
		
		void Update () 
        {
            transform.Translate(Vector3.right * Time.deltaTime * bullet.speed);
            // The range is measured along world x from where the bullet was enabled, so a start of
            // 2 with distance 10 removes the bullet once it passes 12.
            if(transform.position.x > startPos.x + bullet.distance)
            {
                Destroy(gameObject);
            }
		}

        void OnTriggerEnter2D(Collider2D col)
        {
            if(col.gameObject.tag == "Enemy")
            {
                // Integer Random.Range excludes its upper bound, hence the +1: damageMin 2 and
                // damageMax 4 give 2, 3 or 4.
                int damageAmount = Random.Range(bullet.damageMin, bullet.damageMax + 1);
                col.GetComponent<EnemyController>().TakeDamage(damageAmount);
                Destroy(gameObject);
            }
        }
    }
}
