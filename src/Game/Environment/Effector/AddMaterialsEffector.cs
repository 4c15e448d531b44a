/*
 * Appends extra materials to a set of renderers and strips them off again, toggled through
 * SetActive. Initialize fills the renderer list from children when none were assigned. On its
 * first call, SetActive builds copies of the configured materials. It then either appends those
 * copies to each renderer's material list or removes them. The copies array links the steps: apply
 * skips renderers that already hold one of the copies, and revert removes exactly the entries
 * found in it.
 */
using System.Collections.Generic;
using System.Linq;
using Patterns.Interfaces;
using UnityEngine;

namespace Game.Environment.Effector
{
    public class AddMaterialsEffector : MonoBehaviour,
        IVisualEffector,
        IInitializable
    {
        /// <summary>
        /// Copies of _addMaterials made by CreateInstances. Both appending and removal match
        /// against this array by reference, so rebuilding it while copies sit on renderers would
        /// leave those copies unmatched by revert.
        /// </summary>
        [SerializeField] protected Material[] _instancedMaterails;
        [SerializeField] Renderer[] _targetRenderers = new Renderer[0];
        [SerializeField] List<Material> _addMaterials = new List<Material>();

        public virtual void Initialize()
        {
            // An empty array means the renderers are searched among the children. An assigned list
            // is kept as it is.
            if (_targetRenderers.Length == 0)
            {
                InitializeRenderers();
            }
        }

        [ContextMenu("InitializeRenderers")]
        private void InitializeRenderers()
        {
            _targetRenderers = GetComponentsInChildren<Renderer>();
        }


        [ContextMenu("CreateInstances")]
        void CreateInstances()
        {
            // One copy per configured material, in the same order. The suffix marks the copies by
            // name.
            _instancedMaterails = new Material[_addMaterials.Count];
            for (int i = 0; i < _instancedMaterails.Length; i++)
            {
                _instancedMaterails[i] = new Material(_addMaterials[i]);
                _instancedMaterails[i].name += " [Instance]";
            }
        }

        [ContextMenu("ApplyInstances")]
        public void ApplyInstances()
        {
            foreach (var target in _targetRenderers)
            {
                // A renderer that already holds any copy is skipped, so a second apply does not
                // append the materials twice.
                if(target == null || target.sharedMaterials.Any(x => _instancedMaterails.Contains(x)))
                    continue;
                var mat = new List<Material>();
                mat.AddRange(target.materials);
                mat.AddRange(_instancedMaterails);
                target.materials = mat.ToArray();
            }
        }

        [ContextMenu("RevertToDefault")]
        private void RevertToDefault()
        {
            foreach (var target in _targetRenderers)
            {
                if (target == null)
                {
                    continue;
                }
                var mats = new List<Material>();
                mats.AddRange(target.sharedMaterials);
                // Only entries that are the very objects in the copies array are dropped. The
                // renderer's other materials keep their order.
                mats.RemoveAll(mat => _instancedMaterails.Contains(mat));
                target.materials = mats.ToArray();
            }
        }

        public virtual void SetActive(bool state)
        {
            // Copies are built lazily on the first toggle, so even a first SetActive(false)
            // creates them.
            if (this._instancedMaterails == null || this._instancedMaterails.Length == 0)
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
