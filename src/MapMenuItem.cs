using UnityEngine;

public class MapMenuItem : MonoBehaviour {
    public GameObject centerOfWorld;
    public GameObject showingItem;
    public float distToShow = 8f;
	// Update is called once per frame
	void Update () {
        // The item is shown only while it is closer than distToShow to centerOfWorld, and this is
        // checked every frame.
        if (Vector3.Distance(transform.position, centerOfWorld.transform.position) < distToShow)
        {
            showingItem.SetActive(true);
        }
        else
        {
            showingItem.SetActive(false);
        }
	}
}
