/*
 * Runs a looping preview of a bullet type. The prefab list is fetched from the bullet controller
 * by ID, and a coroutine spawns a randomly chosen prefab as a child every 0.1 seconds until the
 * object is disabled or the ID changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class BulletPreviewController : MonoBehaviour
{
    private List<GameObject> bullets;
    private bool isShooting;
    void OnEnable()
    {
        if(!isShooting)
        {
            // On enable, the preview switches back to the player's equipped bullet.
            ChangeBulletsByID(Singleton<PlayerInformation>.Instance.bullets.CurrentBulletID);
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator StartShooting()
    {
        int currIndex = 0;
        int randInt = 0;
        while(true)
        {
            randInt = Random.Range(0, bullets.Count);
            var newBul = Instantiate(bullets[randInt]);
            newBul.transform.SetParent(transform);
            newBul.transform.localScale = Vector3.one;
            // Even counts spawn 0.25 units above the preview's centre and odd counts 0.25 units
            // below it, so shots alternate between two rows.
            if(currIndex%2==0)
            {
                newBul.transform.position = transform.position + new Vector3(0f, 0.25f);
            }
            else
            {
                newBul.transform.position = transform.position - new Vector3(0f, 0.25f);
            }
            currIndex++;
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void ChangeBulletsByID(int id)
    {
        bullets = Singleton<PlayerBulletsController>.Instance.GetBulletObjectByID(id).previewBulletPrefabs;
        // Stopping first keeps a single spawn loop running when the ID changes.
        StopAllCoroutines();
        StartCoroutine(StartShooting());
    }
}
