// Stand-in for Unity's UnityEngine.Animator and AnimatorStateInfo: stores parameters, tracks
// the state each layer plays (its "Default" state until Play), and consumes triggers at its next update
// as a controller's transition would; a trigger the controller gives a clip (RuntimeAnimatorController.AddTriggerClip)
// plays it on its layer and calls the clip's animation events on the components of the Animator's GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public const string DefaultStateName = "Default";

        class LayerState
        {
            public string State = DefaultStateName;
            public float StartTime;
            public float TransitionEnd = float.NegativeInfinity;
            public AnimationClip Clip;
            public int NextEvent;
        }

        [NonSerialized] readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        [NonSerialized] readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        [NonSerialized] readonly Dictionary<int, int> _triggers = new Dictionary<int, int>(); // trigger id -> frame it was set
        [NonSerialized] readonly Dictionary<int, LayerState> _layers = new Dictionary<int, LayerState>();

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            // FNV-1a: a stable id per name.
            unchecked
            {
                int h = (int)2166136261;
                foreach (char ch in name ?? string.Empty) h = (h ^ ch) * 16777619;
                return h;
            }
        }

        public void SetFloat(string name, float value) => _floats[StringToHash(name)] = value;

        public void SetInteger(string name, int value) => _ints[StringToHash(name)] = value;

        public void SetBool(string name, bool value) => _bools[StringToHash(name)] = value;
        /// <summary>A trigger reads as true while it is set and not yet consumed.</summary>
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => (_bools.TryGetValue(id, out var v) && v) || _triggers.ContainsKey(id);

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => _triggers[id] = Time.frameCount;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => _triggers.Remove(id);

        LayerState Layer(int index)
        {
            if (index < 0) index = 0;
            if (!_layers.TryGetValue(index, out var l)) _layers[index] = l = new LayerState();
            return l;
        }

        public void SetLayerWeight(int layerIndex, float weight) { }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            var l = Layer(layer);
            l.State = stateName;
            l.StartTime = Time.time - normalizedTime * ClipLength(stateName);
            l.TransitionEnd = float.NegativeInfinity;
            l.Clip = null;
            l.NextEvent = 0;
        }

        public bool IsInTransition(int layerIndex) => Time.time < Layer(layerIndex).TransitionEnd;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var l = Layer(layerIndex);
            float length = ClipLength(l.State);
            return new AnimatorStateInfo(l.State, length, (Time.time - l.StartTime) * speed / length, speed);
        }

        /// <summary>Length of the controller's clip with the state's name, 1 second when there is none.</summary>
        float ClipLength(string stateName)
        {
            var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            if (clips != null)
                foreach (var c in clips)
                    if (c != null && c.name == stateName && c.length > 0f) return c.length;
            return 1f;
        }

        /// <summary>Called by the engine loop each frame: triggers set in an earlier frame are consumed.</summary>
        void Update()
        {
            var consumed = new List<int>();
            foreach (var pair in _triggers) if (pair.Value < Time.frameCount) consumed.Add(pair.Key);
            foreach (var id in consumed)
            {
                _triggers.Remove(id);
                if (runtimeAnimatorController != null && runtimeAnimatorController.TriggerClips.TryGetValue(id, out var played))
                {
                    Play(played.Value.name, played.Key);
                    Layer(played.Key).Clip = played.Value;
                }
            }
            foreach (var l in _layers.Values.ToArray())
            {
                if (l.Clip == null) continue;
                float time = (Time.time - l.StartTime) * speed;
                var clip = l.Clip;
                while (l.Clip == clip && l.NextEvent < clip.events.Length && clip.events[l.NextEvent].time <= time) Fire(clip.events[l.NextEvent++]);
                if (l.Clip == clip && time >= clip.length) { l.State = DefaultStateName; l.Clip = null; l.NextEvent = 0; }
            }
        }

        /// <summary>An animation event: its function on each component of this GameObject, with the parameter its type takes.</summary>
        void Fire(AnimationEvent e)
        {
            foreach (var c in GetComponents<MonoBehaviour>())
            {
                var p = Engine.FindMethod(c.GetType(), e.functionName, 1)?.GetParameters()[0].ParameterType;
                object arg = p == typeof(int) ? e.intParameter : p == typeof(float) ? e.floatParameter : p == typeof(string) ? e.stringParameter
                    : p == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
                Engine.CallMessage(c, e.functionName, arg);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string _name;

        public AnimatorStateInfo(string name, float length, float normalizedTime, float speed)
        {
            _name = name;
        }
        public bool IsName(string name) => _name == name;
    }
}
