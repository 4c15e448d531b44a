/*
 * Shows a fading "+N" label for experience gains. Each gain from PlayerLevelManager is added to a
 * running total and restarts a two-second fade coroutine. The total therefore keeps growing while
 * gains arrive less than two seconds apart, and it is hidden and reset to zero once they stop.
 */
using Game.Character;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Game
{
    public class LevelDeltaUIController : MonoBehaviour
    {
        [SerializeField] private Color DefaultColor;
        [SerializeField] private Text DeltaText;

        private float Delta;
        private IEnumerator _clear;

        private void OnEnable()
        {
            Clear();

            PlayerLevelManager.OnExperienceDelta += ListenPlayerDelta;
        }

        private void OnDisable()
        {
            PlayerLevelManager.OnExperienceDelta -= ListenPlayerDelta;
        }

        private void ListenPlayerDelta(float delta)
        {
            // The raw delta is scaled by ten before display. Gains of 0.5 and then 0.3 inside the
            // window give 5 and then 8, shown as "+8".
            Delta += delta * 10;
            DeltaText.enabled = true;

            DeltaText.text = "+" + Delta.ToString("####");

            // Stopping the running fade and starting a fresh one restarts the two-second window
            // from this gain.
            if (_clear != null)
            {
                StopCoroutine(_clear);
            }
            _clear = Clear(_clear);
            StartCoroutine(_clear);
        }

        public IEnumerator Clear(IEnumerator link)
        {
            DeltaText.color = DefaultColor;
            // The last fade left the tint transparent, so it is made opaque again first.
            DeltaText.CrossFadeAlpha(1f, 0f, false);
            // Subtracting Color.black lowers only the alpha by one, so the text fades to
            // transparent over the same two seconds as the wait below.
            DeltaText.CrossFadeColor(DefaultColor - Color.black, 2f, false, true);

            yield return new WaitForSeconds(2f);
            Clear();
            _clear = null;
        }

        private void Clear()
        {
            DeltaText.enabled = false;
            Delta = 0f;
        }
    }
}
