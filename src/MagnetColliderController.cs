/*
 * Makes a trigger collider act as a coin pickup for objects whose tag contains "gear": each one is
 * picked up through its Coin component, marked as collided, given its pickup effect and sound,
 * then deactivated.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class MagnetColliderController : MonoBehaviour {
    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.tag.Contains("gear"))
        {
            Coin coinScript = collision.gameObject.GetComponent<Coin>();
            coinScript.PickupObject();
            coinScript.HasCollided = true;

            if (coinScript.PickEffect != null)
            {
                Instantiate(coinScript.PickEffect, collision.gameObject.transform.position, collision.gameObject.transform.rotation);
            }

            // we play a sound
            if ((PersistentSingleton<SoundManager>.Instance != null) && (coinScript.PickSoundFx != null))
            {
                Singleton<SoundsController>.Instance.PlaySoundEffect(coinScript.PickSoundFx);
            }
            // Deactivating the object after the effect and sound have started stops this trigger
            // from collecting it again.
            collision.gameObject.SetActive(false);
        }
    }
}
