// Stand-in for Unity's UnityEngine.ParticleSystem, ParticleCollisionEvent and ParticlePhysicsExtensions: a system
// plays for its duration (forever when looping); no particle is simulated, so only
// collisions recorded on it are reported.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; }
        public Component colliderComponent { get; }
    }

    public class ParticleSystem : Component
    {
        internal float _duration = 5f;
        internal bool _loop = true;
        internal bool _playOnAwake = true;
        [NonSerialized] bool _playing, _paused;
        [NonSerialized] float _startTime, _pausedAt;
        [NonSerialized] internal readonly List<ParticleCollisionEvent> _collisions = new List<ParticleCollisionEvent>();

        public bool isPlaying
        {
            get
            {
                if (!_playing || _paused) return false;
                if (_loop || Time.time - _startTime < _duration) return true;
                _playing = false;
                return false;
            }
        }

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            if (_playing && _paused) _startTime += Time.time - _pausedAt;
            else if (!isPlaying) _startTime = Time.time;
            _playing = true;
            _paused = false;
            if (withChildren) ForChildren(p => p.Play(false));
        }

        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            if (_playing && !_paused) { _paused = true; _pausedAt = Time.time; }
            if (withChildren) ForChildren(p => p.Pause(false));
        }

        public void Clear() => Clear(true);
        public void Clear(bool withChildren)
        {
            // Only the recorded collision events are dropped here, since no particles exist;
            // Unity's Clear removes the system's live particles.
            _collisions.Clear();
            if (withChildren) ForChildren(p => p.Clear(false));
        }

        void ForChildren(Action<ParticleSystem> action)
        {
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true))
                if (p != this) action(p);
        }

        void OnEnable() { if (_playOnAwake) Play(false); }
    }

    public static class ParticlePhysicsExtensions
    {
        /// <summary>Fills the list with the recorded collisions against that object and returns how many there are.</summary>
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            foreach (var e in ps._collisions)
                if (e.colliderComponent != null && e.colliderComponent.gameObject == go) collisionEvents.Add(e);
            return collisionEvents.Count;
        }
    }
}
