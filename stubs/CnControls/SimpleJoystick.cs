// Stand-in for CN Controls' SimpleJoystick: the on-screen stick that drives two named axes.
using Patterns.Portable.CNControls.Scripts.CnInputSystem;
using UnityEngine;

namespace Patterns.Portable.CNControls.Scripts.Controllers
{
    public class SimpleJoystick : MonoBehaviour
    {
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";
        public bool HideOnRelease;

        /// <summary>A hidden stick is a released stick.</summary>
        private void OnDisable()
        {
            foreach (var axisName in new[] { HorizontalAxisName, VerticalAxisName })
                if (CnInputManager.GetVirtualAxis(axisName) != null) CnInputManager.SetAxis(axisName, 0f);
        }
    }
}
