/*
 * Switches every renderer under a chosen root onto copies of its materials that all use one
 * shader. It can also tint those copies or put the original materials back. GameInitialize runs
 * the whole chain for a new root: restore the previous root, gather renderers, record distinct
 * shared materials, rebuild the copies and apply them. _sharedMaterials and _instancedMaterails
 * are index-aligned. A renderer's copy is found by the index of its shared material, and its
 * original by the index of its copy.
 */
using Patterns;
using System;
using System.Collections.Generic;
using Systems;
using System.Linq;
using UnityEngine;

namespace Game.Environment.Effector
{
    public class MaterialSwapEffector : MonoBehaviour
    {
        private GameObject _root;
        public Renderer[] _renderers;
        public Material[] _instancedMaterails;
        /// <summary>
        /// Shader given to every copy, looked up by Initialize.
        /// </summary>
        public Shader _shader;

        public List<Material> _sharedMaterials = new List<Material>();

        public GameObject Root
        {
            get { return _root; }
            private set
            {
                // Setting the root first restores the old root's materials, so no renderer is
                // left holding copies.
                if (_root != null)
                {
                    SetActive(false);
                }
                this._root = value;
            }
        }

        [ContextMenu("Initialize")]
        public void Initialize()
        {
            _shader = Shader.Find("Sprites/Default Overlay");
        }

        public void GameInitialize(GameObject root)
        {
            Root = root;
            InitializeRenderers(root);
            // Collecting appends to the existing list, so materials from an earlier root stay in
            // it and also get copies.
            CollectShaderMaterails();
            CreateInstances();
            SetActive(true);
        }



        [ContextMenu("InitializeRenderers")]
        public void InitializeRenderers()
        {
            InitializeRenderers(gameObject);
        }
        public void InitializeRenderers(GameObject root)
        {
            _renderers = root.GetComponentsInChildren<Renderer>();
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
            // Old copies are destroyed before new ones are made. Destroy works only in play mode,
            // so edit mode uses DestroyImmediate.
            if (_instancedMaterails != null)
            {
                foreach (var instance in _instancedMaterails)
                {
                    if (instance == null) continue;
                    if (Application.isPlaying) Destroy(instance);
                    else DestroyImmediate(instance);
                }
            }
            _instancedMaterails = new Material[_sharedMaterials.Count];
            for (int i = 0; i < _instancedMaterails.Length; i++)
            {
                _instancedMaterails[i] = new Material(_sharedMaterials[i]);
                _instancedMaterails[i].name += " [Swaped]";
                // Every copy gets the same shader whatever the original used. The other properties
                // come from the copy constructor.
                _instancedMaterails[i].shader = _shader;
            }
        }

        [ContextMenu("ApplyInstances")]
        public void ApplyInstances()
        {
            foreach (var target in _renderers)
            {
                if (!_sharedMaterials.Contains(target.sharedMaterial))
                {
                    continue;
                }
                var sharedIndex = _sharedMaterials.IndexOf(target.sharedMaterial);
                if (sharedIndex >= 0)
                {
                    // Sets this renderer's material to the copy at the same index as its shared
                    // material.
                    target.material = _instancedMaterails[sharedIndex];
                }else
                    Debug.Log("ApplyInstances INDEX LESS 0");
            }
        }

        [ContextMenu("RevertToDefault")]
        public void RevertToDefault()
        {
            foreach (var target in _renderers)
            {
                // Matches the renderer's current material by reference against the copies. Index i
                // maps back to _sharedMaterials[i], and renderers not showing a copy are only
                // logged.
                var index = Array.IndexOf(_instancedMaterails, target.sharedMaterial);
                if (index >= 0)
                {
                    target.sharedMaterial = _sharedMaterials[index];
                }
                else
                    Debug.Log("INDEX LESS 0");
            }
        }

        public void SetColor(Color color)
        {
            for (int i = 0; i < _instancedMaterails.Length; i++)
            {
                // Tints every copy through its _Color property. Renderers change visibly only
                // while the copies are applied.
                _instancedMaterails[i].SetColor("_Color", color);
            }
        }

        public void SetActive(bool state)
        {
            // Copies are built lazily, so a first SetActive(false) also creates them.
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
