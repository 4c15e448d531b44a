// Stand-in for Unity's animation assets and the legacy Animation component: clips know their name and length,
// and an Animation's Play finds its clip (nothing is played). A clip's animation events are called by the Animator that plays it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
        public void AddEvent(AnimationEvent evt) => events = events.Concat(new[] { evt }).OrderBy(e => e.time).ToArray();
    }

    /// <summary>A call at a time of a clip: functionName on the components of the Animator's GameObject.</summary>
    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public int intParameter { get; set; }
        public float floatParameter { get; set; }
        public string stringParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];

        /// <summary>What the controller's transitions do, as the host gives them: a trigger plays a clip on a layer
        /// (the layer's state takes the clip's name, and goes back to Default at its end).</summary>
        public readonly Dictionary<int, KeyValuePair<int, AnimationClip>> TriggerClips = new Dictionary<int, KeyValuePair<int, AnimationClip>>();
        public void AddTriggerClip(string trigger, int layer, AnimationClip clip)
        {
            TriggerClips[Animator.StringToHash(trigger)] = new KeyValuePair<int, AnimationClip>(layer, clip);
            animationClips = animationClips.Concat(new[] { clip }).ToArray();
        }
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationClip> _clips = new List<AnimationClip>();

        public AnimationClip clip { get; set; }

        AnimationClip Find(string name) => clip != null && clip.name == name ? clip : _clips.FirstOrDefault(c => c.name == name);

        public bool Play() => Start(clip);
        public bool Play(string animation) => Start(Find(animation));
        bool Start(AnimationClip c) => c != null;
    }
}
