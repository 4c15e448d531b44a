// Stand-in for Unity's UnityEngine.UI Graphic, MaskableGraphic, Text and Image (they hold values; nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        // Unity fades the renderer's tint (multiplied with color) over the duration; with no renderer
        // here the tint takes its target at once and color is left as it is, as in Unity.
        internal Color _tint = Color.white;

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            _tint = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, _tint.a);
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            _tint = new Color(_tint.r, _tint.g, _tint.b, alpha);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string _text = "";
        public virtual string text { get => _text; set => _text = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        float _fillAmount = 1f;

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public int fillOrigin { get; set; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }
}
