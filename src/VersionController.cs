/*
 * A singleton whose only job is to show the version-mismatch object; nothing here hides it again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

public class VersionController : Singleton<VersionController>
{
    public GameObject mismatchObj;

    public void ShowMismatchVersion() {
        mismatchObj.SetActive(true);
    }
}
