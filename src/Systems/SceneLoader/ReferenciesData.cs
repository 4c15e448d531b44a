using System;
using System.Collections.Generic;

namespace Systems.SceneLoader
{
    /// <summary>
    /// A main scene and the scenes that load additively with it.
    /// </summary>
    [Serializable]
    public class ReferenciesData
    {
        public string Scene;
        public List<string> Linked;

        public ReferenciesData(string scene, IEnumerable<string> linked)
        {
            Scene = scene;
            Linked = linked != null ? new List<string>(linked) : new List<string>();
        }
    }
}
