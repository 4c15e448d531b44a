// Stand-in for the maker's GALMEZA.Portable.StaticCoroutine: a persistent object that runs coroutines for anyone.
using UnityEngine;

namespace GALMEZA.Portable
{
    public class StaticCoroutine : MonoBehaviour
    {
        private static StaticCoroutine _instance;

        public static StaticCoroutine Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject(nameof(StaticCoroutine));
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<StaticCoroutine>();
                }
                return _instance;
            }
        }
    }
}
