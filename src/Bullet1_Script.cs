using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

public class Bullet1_Script : MonoBehaviour
{
    public float distanceInTime;
    public float moveSpeed;
    public float damage;
    public GameObject bulletImpact;

	void Start ()
	{
		// We make sure the bullet always has it's native size.
		if(GetComponent<UnityEngine.UI.Image>()!=null)
		{
			GetComponent<UnityEngine.UI.Image>().SetNativeSize();
		}

		// Damage scales with the same gun powerup (Dash) level as pickup duration, e.g. level 3 gives 4
		// damage; unknown levels fall back to 1.
		switch (Singleton<PlayerInformation>.Instance.powerups.Powerups.Find( a => a.Powerup.PowerupID == (int)Powerups.Dash).Level)
        {
            case 1:
                damage = 1;
                break;
            case 2:
                damage = 2;
                break;
            case 3:
                damage = 4;
                break;
            case 4:
                damage = 7;
                break;
            case 5:
                damage = 10;
                break;
            default:
                damage = 1;
                break;
        }

		// The bullet lives for distanceInTime seconds, so its range is roughly moveSpeed times
		// distanceInTime.
		Invoke ("DestroyObject", distanceInTime);
	}

	void Update ()
	{
		// Moves along the bullet's own right axis, so a rotated bullet flies in its facing
		// direction.
		transform.Translate (Vector3.right * Time.deltaTime * moveSpeed);
	}
    
    void DestroyObject ()
    {
        Destroy (this.gameObject);
    }

	void OnTriggerEnter2D(Collider2D col)
	{

		if (col.gameObject.tag == "Enemy")
		{
			// Every object tagged Enemy must carry an EnemyController, otherwise this throws.
			col.gameObject.GetComponent<EnemyController>().TakeDamage(damage);
			Instantiate(bulletImpact, transform.position, transform.rotation);
			DestroyObject();
		}
	}
}
