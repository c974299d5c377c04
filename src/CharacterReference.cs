/*
 * Exposes a character's sprite renderer and animator to other scripts.
 */
using UnityEngine;

public class CharacterReference : MonoBehaviour
{
    public SpriteRenderer characterImage;
    public Animator characterAnimator;
}
