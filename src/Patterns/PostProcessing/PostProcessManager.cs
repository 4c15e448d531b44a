using Patterns.Portable.Singletons;
using UnityEngine;

namespace Patterns.PostProcessing
{
    /// <summary>
    /// Holds the scene's post-process volumes that gameplay switches on and off, such as the
    /// stealth look while the player crouches.
    /// </summary>
    public class PostProcessManager : SingletonMono<PostProcessManager>
    {
        /// <summary>
        /// The volume component of the stealth effect.
        /// </summary>
        public Behaviour _stealthVolume;
    }
}
