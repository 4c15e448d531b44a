using Patterns.Portable.UI.UIController;
using UnityEngine;

namespace Patterns.Bundles_Downloader.UI
{
    /// <summary>
    /// Panel shown while data downloads: a title, a message, an error line and a progress bar.
    /// Every element is optional.
    /// </summary>
    public class UpdateDataUIController : UIController
    {
        public UnityEngine.UI.Text Title;
        public UnityEngine.UI.Text Message;
        public UnityEngine.UI.Text Error;
        public UnityEngine.UI.Slider Progress;

        public void SetTitle(string text)
        {
            if (Title)
                Title.text = text;
        }

        public void SetMessage(string text)
        {
            if (Message)
                Message.text = text;
        }

        public void SetErrorMessage(string text)
        {
            Debug.LogWarning("[UpdateDataUIController] " + text);
            if (Error)
                Error.text = text;
            else
                SetMessage(text);
        }

        /// <summary>
        /// value is 0..1; larger values fill the bar.
        /// </summary>
        public void UpdateProgress(float value)
        {
            if (Progress)
                Progress.value = Mathf.Clamp01(value);
        }
    }
}
