/*
 * Shows a character skin preview under this object by destroying the existing children and
 * instantiating the chosen skin's preview prefab in their place. Without an id, it shows the skin
 * ID stored in PlayerInformation, and it does so on each enable. With an id, it shows that skin.
 * It can also pass a bullet ID on to a BulletPreviewController in its children.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;

public class CharacterPreviewController : MonoBehaviour
{
    private void OnEnable()
    {
        UpdateCharacterPreview();
    }

    public void UpdateCharacterPreview()
    {
        foreach (Transform child in this.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        GameObject playerPreview = Instantiate(Singleton<CharactersController>.Instance.GetCharacterSkinByID(Singleton<PlayerInformation>.Instance.characters.CurrentCharacterSkinID).charPreviewPrefab);
        // The prefab is parented first, and then its local scale and position are reset, so the
        // preview sits at the container's origin and size whatever the prefab's own transform is.
        playerPreview.transform.SetParent(this.transform);
        playerPreview.transform.localScale = new Vector3(1, 1, 1);
        playerPreview.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void UpdateCharacterPreview(int id)
    {
        foreach (Transform child in this.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        GameObject playerPreview = Instantiate(Singleton<CharactersController>.Instance.GetCharacterSkinByID(id).charPreviewPrefab);
        playerPreview.transform.SetParent(this.transform);
        playerPreview.transform.localScale = new Vector3(1, 1, 1);
        playerPreview.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void UpdateBulletByID(int id)
    {
        if (this.GetComponentInChildren<BulletPreviewController>())
        {
            this.GetComponentInChildren<BulletPreviewController>().ChangeBulletsByID(id);
        }
    }
}
