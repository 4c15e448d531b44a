using System;
using System.Collections.Generic;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Systems.AdvancedFramesCounter
{
    /// <summary>
    /// Measures frames per second over a fixed span of real time and reports the rounded value
    /// at the end of every span.
    /// </summary>
    public class FramesCounter
    {
        public float Interval { get; private set; }
        public int LastFps { get; private set; }

        public event Action<int> OnChange;

        private int _frames;
        private float _time;

        public FramesCounter(float interval)
        {
            Interval = interval;
        }

        public void Tick(float deltaTime)
        {
            _frames++;
            _time += deltaTime;
            if (_time >= Interval && _time > 0f)
            {
                LastFps = Mathf.RoundToInt(_frames / _time);
                _frames = 0;
                _time = 0f;
                OnChange?.Invoke(LastFps);
            }
        }
    }

    /// <summary>
    /// Keeps one FramesCounter per span and ticks them every frame.
    /// </summary>
    public class FramesCounterManager : AutoMonoSingleton<FramesCounterManager>
    {
        private readonly Dictionary<float, FramesCounter> _counters = new Dictionary<float, FramesCounter>();

        /// <summary>
        /// The counter for this span in seconds, made on first request.
        /// </summary>
        public FramesCounter GetCouner(float interval)
        {
            FramesCounter counter;
            if (!_counters.TryGetValue(interval, out counter))
            {
                counter = new FramesCounter(interval);
                _counters.Add(interval, counter);
            }
            return counter;
        }

        private void Update()
        {
            foreach (var counter in _counters.Values)
            {
                counter.Tick(Time.unscaledDeltaTime);
            }
        }
    }
}
