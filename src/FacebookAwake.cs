/*
 * Starts the Facebook SDK on wake, or logs an app activation if it is already running. Game time
 * is paused while the SDK hides the game.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookAwake : MonoBehaviour
{
    void Awake()
    {
        if(!FB.IsInitialized){
            FB.Init(InitCallback, OnHideUnity);
        }else{
            FB.ActivateApp();
        }
    }

    void InitCallback(){
        if(FB.IsInitialized){
            FB.ActivateApp();
        }else{
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    void OnHideUnity(bool isGameShown){
        if(!isGameShown){
            Time.timeScale = 0;
        }else{
            Time.timeScale = 1;
        }
    }
}
