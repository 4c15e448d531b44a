// Stand-in for Unity's animation assets and the legacy Animation component: clips know their name and length,
// and an Animation plays a clip for that long.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public bool legacy { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationClip> _clips = new List<AnimationClip>();
        [NonSerialized] AnimationClip _playing;
        [NonSerialized] float _startTime;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;

        public void AddClip(AnimationClip c, string newName)
        {
            if (c == null) return;
            c.name = newName;
            _clips.Add(c);
        }

        AnimationClip Find(string name) => clip != null && clip.name == name ? clip : _clips.FirstOrDefault(c => c.name == name);

        public bool Play() => Start(clip);
        public bool Play(string animation) => Start(Find(animation));
        bool Start(AnimationClip c)
        {
            if (c == null) return false;
            _playing = c;
            _startTime = Time.time;
            return true;
        }
        public void Stop() => _playing = null;
        public void Stop(string name) { if (_playing != null && _playing.name == name) _playing = null; }

        public bool isPlaying => enabled && _playing != null && Time.time - _startTime < _playing.length;
        public bool IsPlaying(string name) => isPlaying && _playing.name == name;
    }
}
