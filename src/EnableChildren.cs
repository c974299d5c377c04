/*
 * Puts children back where they were and turns them on again whenever this object is re-enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableChildren : MonoBehaviour
{
    List<Vector3> allPositions = new List<Vector3>();

    private void Start()
    {
        foreach(Transform child in this.transform)
        {
            allPositions.Add(child.position);
        }
    }

    void OnEnable()
    {
        if(transform.childCount > 0 && allPositions.Count > 0)
        {
            // Children are paired with the stored positions by index, so their order and count
            // must match those at Start. The first enable comes before Start, and it is skipped
            // because no positions exist yet.
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).position = allPositions[i];
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

}
