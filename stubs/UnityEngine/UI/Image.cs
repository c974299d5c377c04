// Stand-in for Unity's UnityEngine.UI.Image: the sprite, tint and fill that scripts set and read.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;
        public float alphaHitTestMinimumThreshold;

        public void SetNativeSize()
        {
            if (sprite != null) GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }
}
