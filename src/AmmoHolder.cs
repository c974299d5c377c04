/*
 * Gives a bullet prefab the Bullets settings that weapon and bullet scripts read.
 */
using UnityEngine;

public class AmmoHolder : MonoBehaviour
{
    public Bullets bullet;
}
