/*
 * Toggles an outline on child renderers by swapping their materials for copies that use an outline
 * shader, and back again. Setup follows the same chain: find renderers and shaders, collect
 * distinct shared materials, build index-aligned copies. A renderer is then given the copy at its
 * shared material's index. SetOutline builds the copies on first use, then applies or reverts
 * them. A missing renderer is reported through a singleton exception reporter and skipped.
 */
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Plugins.Splunk;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Game.Environment.Effector
{
    public class OutlineEffector : MonoBehaviour
    {
        public Material[] _instancedMaterails;

        [SerializeField] Renderer[] _renderers = new Renderer[0];
        public Shader _outlineShader;
        public List<Material> _sharedMaterials = new List<Material>();
        /// <summary>
        /// Only copies on these shaders are switched to _outlineShader. Copies on any other shader
        /// keep theirs.
        /// </summary>
        public Shader[] _shaderSupportsTransition = new Shader[1];

        [ContextMenu("InitializeRenderers")]
        public void InitializeRenderers()
        {
            _renderers = GetComponentsInChildren<Renderer>();
            _shaderSupportsTransition = new Shader[]
            {
                Shader.Find("PriveLin/Refactored/MultiCompile/Opaque Ultimate"),
                Shader.Find("PriveLin/Refactored/MultiCompile/Opaque Doublesided Ultimate")
            };
            _outlineShader = Shader.Find("PriveLin/Refactored/MultiCompile/Opaque Outline Ultimate");
        }

        [ContextMenu("CollectShaderMaterails")]
        public void CollectShaderMaterails()
        {
            foreach (var render in _renderers)
            {
                if (!_sharedMaterials.Contains(render.sharedMaterial))
                {
                    _sharedMaterials.Add(render.sharedMaterial);
                }
            }
        }

        [ContextMenu("CreateInstances")]
        public void CreateInstances()
        {
            _instancedMaterails = new Material[_sharedMaterials.Count];
            for (int i = 0; i < _instancedMaterails.Length; i++)
            {
                _instancedMaterails[i] = new Material(_sharedMaterials[i]);
                _instancedMaterails[i].name += " [OutlineTemp]";
                if (_shaderSupportsTransition.Contains(_instancedMaterails[i].shader))
                {
                    _instancedMaterails[i].shader = _outlineShader;
                }
                // A fixed outline width of 0.015 is set on every copy, whether or not its shader
                // was switched.
                _instancedMaterails[i].SetFloat("_Outline", 0.015f);
            }
        }

        [ContextMenu("ApplyInstances")]
        public void ApplyInstances()
        {
            foreach (var target in _renderers)
            {
                if (target == null)
                {
                    // A missing renderer is reported with this object's name and skipped, so the
                    // remaining renderers still switch.
                    SingletonMono<SplunkController>.Instance.SendException("[OutlineEffector] -> ApplyInstances : Null Ref", gameObject.name);
                    continue;
                }
                if (!_sharedMaterials.Contains(target.sharedMaterial))
                {
                    continue;
                }
                var sharedIndex = _sharedMaterials.IndexOf(target.sharedMaterial);

                if (sharedIndex >= 0)
                {
                    target.material = _instancedMaterails[sharedIndex];
                }
                else
                    Debug.Log("ApplyInstances INDEX LESS 0");
            }
        }

        [ContextMenu("RevertToDefault")]
        private void RevertToDefault()
        {
            foreach (var target in _renderers)
            {
                if (target == null)
                {
                    SingletonMono<SplunkController>.Instance.SendException("[OutlineEffector] -> RevertToDefault : Null Ref", gameObject.name);
                    continue;
                }
                // Maps a copy back to the original at the same index. Renderers not showing a copy
                // are left alone without a log.
                var index = System.Array.IndexOf(_instancedMaterails, target.sharedMaterial);
                if (index >= 0)
                {
                    target.sharedMaterial = _sharedMaterials[index];
                }
            }
        }
        public void SetOutline(bool state)
        {
            // Copies are built once, lazily. Later toggles reuse them.
            if (_instancedMaterails == null || _instancedMaterails.Length == 0)
            {
                CreateInstances();
            }
            if (state)
            {
                ApplyInstances();
            }
            else
            {
                RevertToDefault();
            }
        }
    }
}
