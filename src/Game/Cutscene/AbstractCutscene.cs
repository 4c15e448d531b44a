using System.Collections;
using UnityEngine;

namespace Game.Cutscene
{
    /// <summary>
    /// A scripted sequence run as one coroutine (MainCoroutine). Initialize starts it; SetActive
    /// shows or hides what the cutscene stages.
    /// </summary>
    public abstract class AbstractCutscene : MonoBehaviour
    {
        public bool IsPlaying { get; private set; }

        public virtual void Initialize(object data = null)
        {
            StartCoroutine(Play(data));
        }

        public abstract void SetActive(bool state);

        protected internal abstract IEnumerator MainCoroutine(object data = null);

        private IEnumerator Play(object data)
        {
            IsPlaying = true;
            yield return MainCoroutine(data);
            IsPlaying = false;
        }
    }
}
