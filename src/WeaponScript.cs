/*
 * Fires a timed burst of projectiles from this object's position and manages a spray effect
 * parented under sprayTransform. StartShooting keeps one Shoot coroutine at a time. Shoot waits,
 * then spawns a random prefab from the list every shotSpeed seconds until duration has elapsed,
 * with isShooting true while it fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;

public class WeaponScript : MonoBehaviour
{
    public bool isShooting;
    private IEnumerator shootingCoroutine;
    public Transform sprayTransform;
    public GameObject sprayPrefab;
    public AudioClip bulletSoundFX;

    public void StartShooting(float shotSpeed, float duration, float waitToStart, List<GameObject> bullets)
    {
        // An earlier loop, still in its start delay or already shooting, is stopped and its spray
        // cleared before the new one starts.
        if (shootingCoroutine != null)
        {
            DeleteSpray();
            StopCoroutine(shootingCoroutine);
        }
        shootingCoroutine = Shoot(shotSpeed, duration, waitToStart, bullets);
        StartCoroutine(shootingCoroutine);
    }

    public IEnumerator Shoot(float shotSpeed, float duration, float waitToStart, List<GameObject> bullets)
    {
        yield return new WaitForSeconds(waitToStart);
        isShooting = true;
        float currentDur = 0;
        int currIndex = 0;
        int randInt = 0;
        // Shots continue while the summed intervals are below duration, so duration 1 with
        // shotSpeed 0.25 fires four shots. shotSpeed must be positive for the loop to end.
        while (currentDur < duration)
        {
            Singleton<SoundsController>.Instance.PlaySoundEffect(bulletSoundFX);
            // bullets must be non-empty. The integer Random.Range excludes its upper bound, so
            // every index it returns is valid.
            randInt = UnityEngine.Random.Range(0, bullets.Count);
            var go = Instantiate(bullets[randInt]);
            go.transform.position = this.transform.position;
            // Shots alternate 0.3 above and below this object, starting above.
            if (currIndex % 2 == 0)
            {
                go.transform.position = this.transform.position + new Vector3(0, 0.3f);
            } else
            {
                go.transform.position = this.transform.position - new Vector3(0, 0.3f);
            }
            currIndex++;
            yield return new WaitForSeconds(shotSpeed);
            currentDur += shotSpeed;
        }
        isShooting = false;
    }


    public void AddSpray()
    {
        var go = Instantiate(sprayPrefab);
        go.transform.SetParent(sprayTransform);
        go.transform.localPosition = Vector3.zero;
    }

    public void DeleteSpray()
    {
        // Destroy takes effect after the current frame, so destroying children while iterating
        // over them does not disturb the loop.
        foreach (Transform child in sprayTransform)
        {
            Destroy(child.gameObject);
        }
    }
}
