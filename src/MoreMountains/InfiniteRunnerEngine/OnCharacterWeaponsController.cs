/*
 * Holds the character's weapon objects and can switch one on by exact name, then switch every
 * weapon off after a delay. It listens for MMGameEvent while enabled. Its handler matches
 * "UpdatedInfo" and takes no action.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class OnCharacterWeaponsController : Singleton<OnCharacterWeaponsController>, MMEventListener<MMGameEvent>
    {
        protected virtual void OnEnable()
        {
            EventRegister.MMEventStartListening<MMGameEvent>(this);
        }

        protected virtual void OnDisable()
        {
            EventRegister.MMEventStopListening<MMGameEvent>(this);
        }

        public GameObject[] inGameWeapons;

        public void EnableWeapon(string weaponName, float duration)
        {
            for(int i = 0; i < inGameWeapons.Length; i++)
            {
                if (weaponName == inGameWeapons[i].name)
                {
                    inGameWeapons[i].SetActive(true);
                    // Only the first exact name match is enabled. DisableWeapons runs after
                    // duration seconds and turns off every weapon, not just this one.
                    Invoke("DisableWeapons", duration);
                    break;
                }
            }
        }


        public void DisableWeapons()
        {
            foreach (GameObject weapon in inGameWeapons)
            {
                weapon.SetActive(false);
            }
        }

        public virtual void OnMMEvent(MMGameEvent gameEvent)
        {
            switch(gameEvent.EventName)
            {
                case "UpdatedInfo":
                    break;
            }
        }
    }
}
