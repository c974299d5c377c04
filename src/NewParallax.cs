/*
 * Scrolls three sprite tiles leftward as an endless background. Start uses startImage as the
 * middle tile and clones it into left and right neighbours one tile width away, each with a random
 * sprite. Update moves all three at the level's speed. Once the middle tile is half a width past
 * the origin, ShiftImages moves the leftmost tile to the far right and rotates the three
 * references, so the same objects are reused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

public class NewParallax : MonoBehaviour
{
    public List<Sprite> parallaxSprites;
    public GameObject startImage;
    public float speed;


    private GameObject leftImage;
    private GameObject centerImage;
    private GameObject rightImage;
    private float length;


    void Start()
    {
        centerImage = startImage;

        leftImage = Instantiate(startImage);
        leftImage.transform.SetParent(startImage.transform.parent);
        leftImage.transform.localPosition = startImage.transform.localPosition;
        leftImage.GetComponent<SpriteRenderer>().sprite = GetNewImage();

        rightImage = Instantiate(startImage);
        rightImage.transform.SetParent(startImage.transform.parent);
        rightImage.transform.localPosition = startImage.transform.localPosition;
        rightImage.GetComponent<SpriteRenderer>().sprite = GetNewImage();



        // Spacing for all three tiles comes from this one value, the full rendered width of the
        // middle sprite.
        length = centerImage.GetComponent<SpriteRenderer>().bounds.extents.x * 2;
        leftImage.transform.localPosition = new Vector3(-length, leftImage.transform.localPosition.y);
        rightImage.transform.localPosition = new Vector3(length, leftImage.transform.localPosition.y);
    }

    // Update is called once per frame
    void Update()
    {
        if (LevelManager.Instance != null) {
            // Scrolling halts while no LevelManager exists. Example: speed 30, level speed 10 and
            // a 0.02 s frame give 30 / 300 × 10 × 0.02 = 0.02 units per frame.
            leftImage.transform.Translate(Vector2.left * (speed / 300) * LevelManager.Instance.Speed * Time.deltaTime);
            centerImage.transform.Translate(Vector2.left * (speed / 300) * LevelManager.Instance.Speed * Time.deltaTime);
            rightImage.transform.Translate(Vector2.left * (speed / 300) * LevelManager.Instance.Speed * Time.deltaTime);
            if (centerImage.transform.localPosition.x < -length / 2) {
                ShiftImages();
            }            
        }
    }

    private void ShiftImages() {
        leftImage.GetComponent<SpriteRenderer>().sprite = GetNewImage();
        // The recycled tile lands one width right of the current right tile. With width 10 and the
        // shift firing at centre x −5.1, the right tile sits at 4.9, so the old left tile jumps
        // from −15.1 to 14.9.
        leftImage.transform.localPosition = new Vector3(rightImage.transform.localPosition.x, 0) + new Vector3(length, leftImage.transform.localPosition.y);
        GameObject temp = leftImage;
        leftImage = centerImage;
        centerImage = rightImage;
        rightImage = temp;
    }

    private Sprite GetNewImage() {
        // Integer Random.Range excludes its upper bound, so any index of the list can be picked,
        // repeats included.
        int randomIndex = UnityEngine.Random.Range(0, parallaxSprites.Count);

        return parallaxSprites[randomIndex];
    }
}
