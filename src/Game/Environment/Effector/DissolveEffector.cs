/*
 * Fades an object's renderers out by driving a cutoff value on material copies, then runs a
 * callback. Setup runs in order. InitializeRenderers finds child renderers and the supported
 * shaders. CollectShaderMaterails records each distinct shared material. CreateInstances makes one
 * copy per shared material with the dissolve keyword on. ApplyInstances gives each renderer the
 * copy at the index of its shared material. StartDisolve runs the last two steps when the
 * renderers do not show copies yet and starts a single coroutine. Throughout, _sharedMaterials and
 * _instancedMaterails stay index-aligned.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Systems;
using Patterns;
using Patterns.Interfaces;
using System.Linq;

namespace Game.Environment.Effector
{
    public class DissolveEffector : MonoBehaviour
    {
        public Renderer[] _renderers;
        public Material[] _instancedMaterails;
        public const string DISOLVE_KEYWORD_ON = "DISSOLVE_ON";
        public const string CUTOFF_ON = "CUTOFF_ON";
        public const string DISABLE_KEY = "_";
        public const string CUTOFF_VALUE = "_Cutoff";


        Action _completeAction;
        /// <summary>
        /// Handle of the running coroutine. It is non-null while a fade runs, which stops a second
        /// call from starting another one.
        /// </summary>
        IEnumerator _disolveProgress;

        /// <summary>
        /// Distinct shared materials in first-seen order. Index i here matches copy i in
        /// _instancedMaterails.
        /// </summary>
        public List<Material> _sharedMaterials = new List<Material>();
        public Shader[] _shaderSupports = new Shader[1];

        [ContextMenu("InitializeRenderers")]
        public void InitializeRenderers()
        {
            _renderers = GetComponentsInChildren<Renderer>();
            // The first shader in this array is the fallback for copies whose shader is not in it.
            _shaderSupports = new Shader[]
            {
                Shader.Find("PriveLin/Refactored/MultiCompile/Opaque Ultimate"),
                Shader.Find("PriveLin/Refactored/MultiCompile/Opaque Doublesided Ultimate")
            };
        }

        [ContextMenu("CollectShaderMaterails")]
        public void CollectShaderMaterails()
        {
            foreach (var render in _renderers)
            {
                // Only each renderer's first shared material is collected. A material used by
                // several renderers is listed once.
                if (!_sharedMaterials.Contains(render.sharedMaterial))
                {
                    _sharedMaterials.Add(render.sharedMaterial);
                }
            }
        }


        public void CreateInstances()
        {
            _instancedMaterails = new Material[_sharedMaterials.Count];
            for (int i = 0; i < _instancedMaterails.Length; i++)
            {
                _instancedMaterails[i] = new Material(_sharedMaterials[i]);
                _instancedMaterails[i].name += "[Temp]";

                // A copy on a shader outside the supported list is moved to the first supported
                // shader.
                if (!_shaderSupports.Contains(_instancedMaterails[i].shader))
                {
                    _instancedMaterails[i].shader = _shaderSupports.FirstOrDefault();
                }


                // The keyword swap runs only when dissolve is off, so a copy that already has the
                // keyword keeps its keywords unchanged.
                if (!_instancedMaterails[i].IsKeywordEnabled(DISOLVE_KEYWORD_ON))
                {
                    _instancedMaterails[i].EnableKeyword(DISOLVE_KEYWORD_ON);
                    _instancedMaterails[i].DisableKeyword(DISABLE_KEY);
                }
            }
        }


        public void ApplyInstances()
        {
            foreach (var target in _renderers)
            {
                // A renderer whose shared material was not collected keeps its material, and this
                // is logged. Otherwise it gets the copy found at the collected material's index.
                if (!_sharedMaterials.Contains(target.sharedMaterial))
                {
                    Debug.LogWarning("!_sharedMaterials.Contains " + target.sharedMaterial.name);
                    continue;
                }
                target.material = _instancedMaterails[_sharedMaterials.IndexOf(target.sharedMaterial)];
            }
        }

        [ContextMenu("StartDisolve")]
        public void StartDisolve()
        {
            // In edit mode this only logs a notice and still starts the fade.
            if (!Application.isPlaying)
            {
                Debug.Log("Dont Start Disolving In Edit Mode! PLEASE!");
            }
            StartDisolve(null);
        }

        public void StartDisolve(Action callback)
        {
            _completeAction = callback;
            // Copies are built only when the renderers do not show them yet, and those copies are
            // what the coroutine fades.
            if (_instancedMaterails == null || !_renderers.Any(r => _instancedMaterails.Contains(r.sharedMaterial)))
            {
                CreateInstances();
                ApplyInstances();
            }
            // A call during a running fade only replaces the stored callback. The running fade
            // then invokes that newer callback.
            if (_disolveProgress == null)
            {
                _disolveProgress = DisolveProgress();
                StartCoroutine(_disolveProgress);
            }
        }

        IEnumerator DisolveProgress()
        {
            float disolveLevel = 0;
            // Each frame moves the level by a fraction Time.deltaTime of the remaining gap to 1,
            // an exponential approach. At 60 fps the first step from 0 gives about 0.0167, and
            // reaching 0.99 takes roughly ln(100), about 4.6 seconds.
            while (disolveLevel < 0.99f)
            {
                disolveLevel = Mathf.Lerp(disolveLevel, 1, Time.deltaTime);
                foreach (var target in this._instancedMaterails)
                {
                    target.SetFloat(CUTOFF_VALUE, disolveLevel);
                }
                yield return null;
            }

            if (_completeAction != null)
            {
                _completeAction.Invoke();
            }
            // Cleared after the callback, so a later StartDisolve can start a new fade.
            _disolveProgress = null;
        }
    }
}
