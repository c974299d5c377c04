// Replacement of the Infinite Runner Engine asset's PickableObject: picked when the Player-tagged character enters its trigger.
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class PickableObject : MonoBehaviour
    {
        /// spawned where the object is picked
        public GameObject PickEffect;
        /// played when the object is picked
        public AudioClip PickSoundFx;

        protected virtual void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag != "Player")
            {
                return;
            }
            if (PickEffect != null)
            {
                Instantiate(PickEffect, transform.position, transform.rotation);
            }
            if ((PersistentSingleton<SoundManager>.Instance != null) && (PickSoundFx != null))
            {
                Singleton<SoundsController>.Instance.PlaySoundEffect(PickSoundFx);
            }
            ObjectPicked();
            gameObject.SetActive(false);
        }

        protected virtual void ObjectPicked() { }
    }
}
