/*
 * Combines several InteractableModule components on one object into a single interactable. Update
 * is forwarded to every non-null module, while Use and InteractTime come from the first module.
 * The manager counts as active only while it is enabled, in the hierarchy and has at least one
 * active module. The Find context menu collects sibling modules other than itself and disables
 * them, leaving this manager to drive them.
 */
using UnityEngine;
using Patterns.Modularity;
using System;
using System.Linq;
using Patterns.Portable;

namespace Game.Interaction
{
    public class InteractableManagerModule : InteractableManager<MonoBehaviour, InteractableModule>
    {
        public bool _isActive;
        public bool _isNull;

        public override void Update()
        {
            foreach (InteractableModule module in _modules)
            {
                if (module == null)
                { 
                    continue;
                }
                module.Update();
            }
        }

        public override void Use()
        {
            // Needs at least one module, because FirstOrDefault returns null on an empty list.
            _modules.FirstOrDefault().Use();
        }

        public int ActiveCount => _modules.Count(x => x.IsActive);

        public IInteractable[] GetAllActive()
        {
            return _modules.Where(x => x.IsActive).ToArray();
        }

        public override string MenuName => null;

        public override bool IsActive
        {
            get => enabled && gameObject.activeInHierarchy && (gameObject.activeInHierarchy && _modules.Any(x => x.IsActive));

            // Activity is derived from the modules only; assigning it throws.
            set => throw new Exception();
        }

        public override float InteractTime => _modules.FirstOrDefault().InteractTime;

        [ContextMenu("Find Interactables")]
        private void Find()
        {
            Initialize(GetComponents<InteractableModule>().Where(x=>x != this).ToArray());

            foreach (var item in _modules)
            {
                // Disabled modules get no Update from Unity, so they run only through this
                // manager's Update.
                item.enabled = false;
            }
        }
    }
}
