/*
 * Scene-wide loading indicator that is shown and hidden by toggling a sprite renderer; it does
 * nothing if none is assigned.
 */
using MoreMountains.Tools;
using UnityEngine;

public class LoadingController : Singleton<LoadingController>{
    public SpriteRenderer sr;
	
	public void Show () {
		if(sr){
            sr.enabled = true;
        }
	}
    public void Hide () {
		if(sr){
            sr.enabled = false;
        }
	}
}
