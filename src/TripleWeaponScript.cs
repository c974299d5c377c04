using UnityEngine;

/// <summary>
/// The empty Start hides the base Start, so this weapon never reads a fire rate or starts shooting.
/// </summary>
public class TripleWeaponScript : BasicWeaponScript {

	void Start () {
		
	}
	
	void Update () {
		
	}

}
