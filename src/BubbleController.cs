/*
 * Shows, sounds and removes a bubble effect on a separate object through that object's Animator.
 */
using UnityEngine;
using MoreMountains.Tools;

public class BubbleController : MonoBehaviour
{
    public GameObject bubble;
    public AudioClip bubbleHit;
    public AudioClip bubblePop;

    public void SetBubbleActive()
    {
        // Deactivating first lets an already visible bubble restart, so its start animation plays
        // from the beginning.
        if (bubble.activeInHierarchy)
        {
            bubble.SetActive(false);
        }
        bubble.SetActive(true);
        bubble.GetComponent<Animator>().Play("bubble_start");
    }

    public void HitBubbleSound()
    {
        Singleton<SoundsController>.Instance.PlaySoundEffect(bubbleHit);
    }

    public void PopBubble()
    {
        bubble.GetComponent<Animator>().SetTrigger("DestroyBubble");

        // The delay is the length of the animator state that is current at this call, read in the
        // same frame the trigger is set.
        Invoke("DisableBubble", bubble.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        Singleton<SoundsController>.Instance.PlaySoundEffect(bubblePop);

    }

    public void DisableBubble()
    {
        bubble.SetActive(false);
    }
}
