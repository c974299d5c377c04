/*
 * Plays iris animator triggers to cover scene loads and menu swaps. Start fires the opening iris.
 * Each transition coroutine fires a trigger and waits on a clip length read from the animator. It
 * then swaps or destroys menu objects, or loads a level through a LevelSelector on the same
 * object.
 */
using System.Collections;
using UnityEngine;

public class TransitionController : MonoBehaviour
{
    Animator animator;

    private void Start()
    {
        animator = GetComponent<Animator>();
        animator.SetTrigger("ToIrisIn");
    }

    public void TransitionToScene(string scene)
    {
        StartCoroutine(TransitionToSceneCoroutine(scene));
    }

    public void TransitionToNewMenu(GameObject oldObj, GameObject newObj)
    {
        StartCoroutine(TransitionToNewMenuCoroutine(oldObj, newObj));
    }
    public void TransitionToNewMenuDelete(GameObject oldObj, GameObject newObj)
    {
        StartCoroutine(TransitionToNewMenuDeleteCoroutine(oldObj, newObj));
    }

    /// <summary>
    /// Waits half the length of the clip at index 3, so the menus switch midway through the
    /// animation instead of after it ends.
    /// </summary>
    public IEnumerator TransitionToNewMenuCoroutine(GameObject oldObj, GameObject newObj)
    {
        animator.SetTrigger("ToIrisInOut");
        float animTime = animator.runtimeAnimatorController.animationClips[3].length;

        yield return new WaitForSeconds(animTime / 2);

        oldObj.SetActive(false);
        newObj.SetActive(true);
    }

    public IEnumerator TransitionToNewMenuDeleteCoroutine(GameObject oldObj, GameObject newObj)
    {
        animator.SetTrigger("ToIrisInOut");
        float animTime = animator.runtimeAnimatorController.animationClips[3].length;

        yield return new WaitForSeconds(animTime / 2);

        Destroy(oldObj);
        newObj.SetActive(true);
    }

    public IEnumerator TransitionToSceneCoroutine(string sceneName)
    {
        // Waits the full clip length before loading, so the level change starts only once the
        // animation has finished.
        animator.SetTrigger("ToIrisOut");
        float animTime = animator.runtimeAnimatorController.animationClips[1].length;

        yield return new WaitForSeconds(animTime);
        GetComponent<MoreMountains.InfiniteRunnerEngine.LevelSelector>().GoToLevel(sceneName);
    }
}
