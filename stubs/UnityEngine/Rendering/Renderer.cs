// Stand-in for Unity's Renderer and SpriteRenderer: visibility, sorting, material and the sprite's world bounds.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        public Bounds bounds
        {
            get
            {
                // Sprites have Unity's default 100 pixels per unit.
                Vector3 size = new Vector3(sprite.rect.width / 100f, sprite.rect.height / 100f, 0f);
                return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
            }
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size => extents * 2f;
    }
}
