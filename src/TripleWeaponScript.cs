using UnityEngine;

/// <summary>
/// The empty Start and Update leave the base's OnEnable, so this weapon shoots as the basic one does.
/// </summary>
public class TripleWeaponScript : BasicWeaponScript {

	void Start () {
		
	}
	
	void Update () {
		
	}

}
