/*
 * Caches every sprite of one serialized atlas on first use, with names cut at the first '(', and
 * returns them by case-insensitive name; Unity's on-demand atlas requests are answered from
 * Resources.
 */
using Game.UI;
using Patterns.Portable.Singletons;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;

public class SpriteManager : SingletonMono<SpriteManager> {
    [SerializeField] private SpriteAtlas _atlas;
    [SerializeField] private Sprite[] _sprites;

    /// <summary>
    /// Fills the cache only while it is null; with no atlas it logs and stays null.
    /// </summary>
    private Sprite[] Sprites {
        get {
            if (_sprites == null)
            {
                if (_atlas != null)
                {
                    _sprites = new Sprite[_atlas.spriteCount];
                    _atlas.GetSprites(_sprites);
                    for (int i = 0; i < _sprites.Length; i++) {
                        // Keeps text before the first '(', so "Coin(Clone)" becomes "Coin".
                        _sprites[i].name = _sprites[i].name.Split(new char[] { '(' })[0];
                    }
                }
                else
                {
                    Debug.LogError("[SpriteManager] Atlass == NULL");
                }
            }
            return _sprites;
        }
    }



    protected override void Awake() {
        base.Awake();
        Initialize();
    }

    private void OnEnable() {
        SpriteAtlasManager.atlasRequested += RequestAtlas;
    }

    private void OnDisable() {
        SpriteAtlasManager.atlasRequested -= RequestAtlas;
    }

    void RequestAtlas(string tag, Action<SpriteAtlas> callback) {
        // The tag is used as a Resources path; a missing atlas reaches the callback as null.
        var sa = Resources.Load<SpriteAtlas>(tag);
        callback(sa);
    }

    [ContextMenu("Init")]
    void Initialize() {
        // Clearing the cache and then reading Length forces a fresh load from the atlas.
        _sprites = null;
        var length = Sprites.Length;
    }

    public Sprite ToSprite(string name) {
        if (string.IsNullOrEmpty(name)) {
            
            Debug.LogWarning($"[SpriteManager]::ToSprite::No Sprite {name}");
            return null;
        }
        name = Game.Constants.GameConveter.ClearName(name);
        // Null entries are skipped, and the first match wins when names repeat.
        var sprite = Sprites.FirstOrDefault(x => x != null && String.Equals(x.name, name, StringComparison.CurrentCultureIgnoreCase));
        if (sprite == null) {
            Debug.LogWarning($"[SpriteManager]::ToSprite::No Sprite {name}");
        }
        return sprite;
    }
}
