// Stand-in for Unity's UnityEngine.U2D.SpriteAtlas and SpriteAtlasManager (sprites by name from what was added).
using System;
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly List<Sprite> _sprites = new List<Sprite>();

        /// <summary>Packs sprites into the atlas; the host calls this where Unity's editor packs them.</summary>
        public void Add(params Sprite[] sprites) => _sprites.AddRange(sprites);

        public int spriteCount => _sprites.Count;

        public int GetSprites(Sprite[] sprites)
        {
            int n = Math.Min(sprites.Length, _sprites.Count);
            for (int i = 0; i < n; i++) sprites[i] = _sprites[i].Copy(_sprites[i].name + "(Clone)");
            return n;
        }
    }

    /// <summary>
    /// Unity raises atlasRequested when a sprite bound to a late-binding atlas loads; nothing here
    /// binds atlases late, so the event only holds its subscribers.
    /// </summary>
    public static class SpriteAtlasManager
    {
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;
    }
}
