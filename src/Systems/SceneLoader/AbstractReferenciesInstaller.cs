using System.Linq;
using UnityEngine;

namespace Systems.SceneLoader
{
    /// <summary>
    /// Fills the attached SceneLoaderReferencies with the table that Initialize builds, on Start
    /// (after the table's own Awake). A null table leaves the attached one unchanged.
    /// </summary>
    public abstract class AbstractReferenciesInstaller : MonoBehaviour
    {
        public SceneLoaderReferencies Referencies;

        protected abstract ReferenciesData[] Initialize();

        protected virtual void Start()
        {
            Install();
        }

        public void Install()
        {
            var data = Initialize();
            if (data == null || !Referencies)
                return;

            Referencies.SceneReferencies = data
                .Where(x => x != null)
                .Select(x => new PairStringStringArray { BaseScene = x.Scene, ReferecedScenes = x.Linked.ToList() })
                .ToArray();
        }
    }
}
