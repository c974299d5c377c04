using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

public class QuitMenu : MonoBehaviour
{
    /// <summary>
    /// Re-enables the quit option on LoadUI before this dialog is removed.
    /// </summary>
    public void DestroyThis() {
        FindObjectOfType<LoadUI>().EnableQuit();
        Destroy(gameObject);
    }

    public void QuitButton() {

        Application.Quit();
    }
}
