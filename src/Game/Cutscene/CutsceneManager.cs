/*
 * Plays the other AbstractCutscene components on the same GameObject one after another by acting
 * as a single enumerator over their coroutines. Initialize collects them, MainCoroutine yields the
 * manager itself so Unity runs it as a nested coroutine, and MoveNext steps the current cutscene
 * until it ends before starting the next.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Game.Cutscene
{
    public class CutsceneManager : AbstractCutscene, IEnumerator
    {
        private IEnumerator _currentCutscene;
        private int index = -1;
        [SerializeField]
        protected readonly List<AbstractCutscene> Cutscenes = new List<AbstractCutscene>();

        /// <summary>
        /// Must run before playback; the manager removes itself so it does not run its own
        /// coroutine.
        /// </summary>
        protected void Initialize()
        {
            Cutscenes.Clear();
            Cutscenes.AddRange(gameObject.GetComponents<AbstractCutscene>());
            Cutscenes.Remove(this);
        }

        public override void SetActive(bool state)
        {
        }

        protected internal override IEnumerator MainCoroutine(object data = null)
        {
            yield return this;
        }

        public bool MoveNext()
        {
            // Moves to the next cutscene whenever there is none yet or the current one ends, so a
            // cutscene that yields nothing is passed over in the same call.
            while (_currentCutscene == null || !_currentCutscene.MoveNext())
            {
                index++;
                // Past the last cutscene, or with an empty list, playback ends by returning false.
                if (index >= Cutscenes.Count)
                {
                    _currentCutscene = null;
                    return false;
                }
                _currentCutscene = Cutscenes[index].MainCoroutine();
            }
            return true;
        }

        /// <summary>
        /// Rewinds so the next MoveNext starts again from the first cutscene.
        /// </summary>
        public void Reset()
        {
            index = -1;
            _currentCutscene = null;
        }

        /// <summary>
        /// Gives back the value that the current cutscene yielded.
        /// </summary>
        public object Current
        {
            get
            {
                return _currentCutscene != null ? _currentCutscene.Current : null;
            }
        }
    }
}
