using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

public class QuitMenu : MonoBehaviour
{
    /// <summary>
    /// Re-enables the quit option on LoadUI and map dragging before this dialog is removed.
    /// </summary>
    public void DestroyThis() {
        FindObjectOfType<LoadUI>().EnableQuit();
        MapClickAndDrag.Instance.isDragAvail = true;
        Destroy(gameObject);
    }

    public void QuitButton() {

        Application.Quit();
    }
}
