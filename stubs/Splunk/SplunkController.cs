// Stand-in for the maker's GALMEZA.Plugins.Splunk.SplunkController: logs reports locally with Debug.Log, sends nothing.
using UnityEngine;

namespace GALMEZA.Plugins.Splunk
{
    public class SplunkController : MonoBehaviour
    {
        private static SplunkController _instance;

        public static SplunkController Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<SplunkController>();
                return _instance;
            }
        }

        public static bool HasInstance => Instance != null;

        protected virtual void Awake()
        {
            if (_instance == null)
                _instance = this;
        }

        /// <summary>A report the real plugin sends to the server; here it is only logged.</summary>
        public void SendException(string title, string message)
        {
            Debug.Log("[Splunk] " + title + "\n" + message);
        }

        public void LogException(string title, string message)
        {
            Debug.Log("[Splunk] " + title + "\n" + message);
        }
    }
}
