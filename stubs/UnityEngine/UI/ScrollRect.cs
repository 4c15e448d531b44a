// Stand-in for Unity's UnityEngine.UI ScrollRect (holds its content; does not scroll).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
    }
}
