// Stand-in for Zenject's ZenjectBinding: a scene component listing other components of the scene that its SceneContext binds as their own types.
using UnityEngine;

namespace Zenject
{
    public class ZenjectBinding : MonoBehaviour
    {
        [SerializeField] Component[] _components = new Component[0];

        public Component[] Components => _components;
    }
}
