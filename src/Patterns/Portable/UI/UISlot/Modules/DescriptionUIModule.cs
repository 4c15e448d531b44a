/*
 * Shows a slot's second text: SetDescription keeps the string in Description and puts it in the
 * optional Text, hidden while empty; Clear sets both to empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace  Patterns.Portable.UI.UISlot.Modules
{
    /// <summary>
    /// A second, longer text of a slot.
    /// </summary>
    public class DescriptionUIModule : UIModule
    {
        [SerializeField]
        private Text _description;

        public string Description { get; private set; }

        public void SetDescription(string text)
        {
            // Stored even when no Text is assigned.
            Description = text;
            if (_description)
            {
                _description.enabled = !string.IsNullOrEmpty(text);
                _description.text = text;
            }
        }

        public override void Clear()
        {
            SetDescription(string.Empty);
        }
    }
}
