using Patterns.Modularity;
using UnityEngine;

namespace Patterns.Portable.Cameras
{
    /// <summary>
    /// Shakes a camera by turning it by a random small angle each frame; the angle fades out over
    /// the shake's duration. The camera's own rotation is restored before every new offset.
    /// </summary>
    public class CameraRotationShake : SerializableMonoModule
    {
        public Transform Target;

        /// <summary>
        /// Degrees of rotation at strength 1.
        /// </summary>
        public float MaxAngle = 5f;

        private float _strength;
        private float _duration;
        private float _timeLeft;
        private Quaternion _applied = Quaternion.identity;

        public void Shake(float strength, float duration)
        {
            _strength = Mathf.Max(_strength * (_duration > 0 ? _timeLeft / _duration : 0f), strength);
            _duration = Mathf.Max(duration, 0.0001f);
            _timeLeft = _duration;
        }

        private void LateUpdate()
        {
            var target = Target;
            if (target == null)
            {
                var main = Camera.main;
                target = main != null ? main.transform : null;
            }
            if (target == null)
            {
                return;
            }

            target.localRotation = target.localRotation * Quaternion.Inverse(_applied);
            _applied = Quaternion.identity;

            if (_timeLeft <= 0f)
            {
                return;
            }
            _timeLeft -= Time.deltaTime;
            float angle = MaxAngle * _strength * Mathf.Clamp01(_timeLeft / _duration);
            _applied = Quaternion.Euler(Random.Range(-angle, angle), Random.Range(-angle, angle), 0f);
            target.localRotation = target.localRotation * _applied;
        }
    }
}
