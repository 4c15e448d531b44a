// Stand-in for Unity's UnityEngine.Sprite (a blank placeholder: name, rect, pivot, texture).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>The pivot is given normalized (0..1) and stored in pixels, as Unity reports it.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
            };
        }

        internal Sprite Copy(string copyName)
        {
            return new Sprite { name = copyName, texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }
    }
}
