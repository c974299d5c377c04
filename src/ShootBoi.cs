/*
 * Enemy that picks a random animation each time it is enabled and plays it faster as the level
 * speeds up.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class ShootBoi : MonoBehaviour
{

    Animator animator;

    public int amountOfAnimations;

    public float movementSpeed;
    public GameObject ammo;

    void OnEnable()
    {
        animator = GetComponent<Animator>();

        // The int overload excludes the upper bound, so values run from 0 to amountOfAnimations
        // minus 1.
        int rand = Random.Range(0, amountOfAnimations);
        animator.SetInteger("AnimChoice", rand);

        print("NUM: " + rand);

        // Level speed 10 and movementSpeed 5 give 1 + 50/100 = 1.5.
        animator.speed = 1f + ((Singleton<LevelManager>.Instance.Speed * movementSpeed) / 100);
        animator.enabled = true;
    }

    void OnDisable()
    {
        animator.enabled = false;
    }

    public void ShootProjectileAtPlayer()
    {


    }
}
