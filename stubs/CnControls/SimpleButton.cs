// Stand-in for CN Controls' SimpleButton: the on-screen button that holds a named virtual button while pressed.
using Patterns.Portable.CNControls.Scripts.CnInputSystem;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Patterns.Portable.CNControls.Scripts.Controllers
{
    public class SimpleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public string ButtonName = "Jump";

        public void OnPointerDown(PointerEventData eventData = null) => CnInputManager.SetButton(ButtonName, true, transform.position);

        public void OnPointerUp(PointerEventData eventData = null) => CnInputManager.SetButton(ButtonName, false);

        /// <summary>A tap: pressed and released at once; the press still counts in the next frame.</summary>
        public void OnPointerClick(PointerEventData eventData = null)
        {
            OnPointerDown(eventData);
            OnPointerUp(eventData);
        }

        /// <summary>A hidden button is a released button.</summary>
        private void OnDisable() => OnPointerUp();
    }
}
