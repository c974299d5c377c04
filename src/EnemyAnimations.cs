/*
 * Picks a random animation for an enemy on each enable and scales playback with the level speed.
 * With useTriggers, a random index in [0, amountOfAnimations) is written to the Animator's
 * "AnimChoice" integer. With useDirectors, a random PlayableAsset from the list is played, and
 * Destroy is scheduled for when it ends. OnDisable turns the Animator off, and the next OnEnable
 * turns it back on.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class EnemyAnimations : MonoBehaviour {
    Animator animator;
    public List<PlayableAsset> playableAnimations;
    public int amountOfAnimations;
    public float movementSpeed;
    public bool useTriggers;
    public bool useDirectors;
    public bool isChild;

    private void OnEnable()
    {
        animator = GetComponent<Animator>();
        if (useTriggers)
        {
            int animChoice = UnityEngine.Random.Range(0, amountOfAnimations);
            animator.SetInteger("AnimChoice", animChoice);
        }
        if (useDirectors)
        {
            int animChoice = UnityEngine.Random.Range(0, playableAnimations.Count);
            GetComponent<PlayableDirector>().playableAsset = playableAnimations[animChoice];
            GetComponent<PlayableDirector>().Play();
            if (GetComponent<PlayableDirector>().playableGraph.GetRootPlayable(0).IsValid())
            {
                // Speed factor is 1 + LevelManager.Speed × movementSpeed / 100; with Speed 10 and
                // movementSpeed 10 the clip plays at 2×.
                GetComponent<PlayableDirector>().playableGraph.GetRootPlayable(0).SetSpeed(1 + Singleton<LevelManager>.Instance.Speed * movementSpeed / 100);
            }
            // Real playing time is duration divided by speed, so a 4-second clip at speed 2 is
            // hidden after 2 seconds.
            Invoke("Destroy", (float)(GetComponent<PlayableDirector>().playableGraph.GetRootPlayable(0).GetDuration() / GetComponent<PlayableDirector>().playableGraph.GetRootPlayable(0).GetSpeed()));
        }

        animator.speed = 1 + Singleton<LevelManager>.Instance.Speed * movementSpeed / 100;
        animator.enabled = true;
    }

    /// <summary>
    /// Only deactivates the object, or its parent when isChild is set; nothing is destroyed.
    /// </summary>
    void Destroy()
    {
        if (isChild)
        {
            gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
        
    }

    private void OnDisable()
    {
        animator.enabled = false;
    }
}
