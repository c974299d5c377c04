/*
 * Logs the player out by deleting the saved login keys from PlayerPrefs, logging out of Facebook
 * and sending LevelManager to the "_LOGINAB" scene.
 */
using Facebook.Unity;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class Logout : MonoBehaviour
    {
        public void LogoutPlayer()
        {
            // These cover the keys LoginController saves on login.
            PlayerPrefs.DeleteKey("email");
            PlayerPrefs.DeleteKey("fbID");
            PlayerPrefs.DeleteKey("username");
            PlayerPrefs.DeleteKey("password");
            PlayerPrefs.DeleteKey("playerID");

            FB.LogOut();

            Singleton<LevelManager>.Instance.GotoLevel("_LOGINAB");
        }
    }
}
