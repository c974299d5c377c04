/*
 * Shows this object only while the current player has neither an FBID nor an Email, and rechecks
 * each time it is enabled.
 */
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;

public class LinkAccountController : MonoBehaviour
{
    private void OnEnable()
    {
        SetButton();
    }

    public void SetButton()
    {
        var player = PlayerInformation.Instance.player;
        if (string.IsNullOrEmpty(player.FBID) && string.IsNullOrEmpty(player.Email))
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
