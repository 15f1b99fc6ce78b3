/*
 * Singleton that measures frame rate by averaging each frame's instantaneous rate, 1/deltaTime,
 * over windows of _givenInterval seconds (0.25 by default). After each window it updates the
 * current, minimum and maximum values and raises onFPSUpdate. ResetMinMax sets min and max to the
 * current value and raises onFPSReset. On Start it adds an FPSDisplay when AppConfig.displayFPS is
 * set.
 */
using UnityEngine;
using BridaFen.Common.Singleton;

namespace BridaFen.Utils.FPS {
    public class FPSMeter : LightSingleton<FPSMeter> {
        [SerializeField]
        float _givenInterval = 0.25f;
        long _frames = 0;
        float _interval = 0;
        float _totalTime = 0;
        float _currentFPS = 0f;
        /// <summary>
        /// The extreme starting values let the first window's average set both min and max.
        /// </summary>
        float _minFPS = float.MaxValue;
        float _maxFPS = float.MinValue;

        public event System.Action onFPSUpdate;
        public event System.Action onFPSReset;

        void Start() {
            _interval = _givenInterval;

            if (AppConfig.displayFPS) {
                gameObject.AddComponent<FPSDisplay>();
            }
        }

        void Update() {
            // This skips frames with no elapsed time, which would otherwise divide by zero.
            if (Time.deltaTime <= 0f) {
                return;
            }
            _interval -= Time.deltaTime;
            _totalTime += (1 / Time.deltaTime);
            ++_frames;

            if (_interval <= 0) {
                // This is a mean of per-frame rates, not frames over time. For example, frames of
                // 0.01 s and 0.03 s give (100 + 33.3) / 2 = 66.7, not 2 / 0.04 = 50.
                _currentFPS = _totalTime / (_frames * 1f);
                if (_currentFPS < _minFPS) {
                    _minFPS = _currentFPS;
                }
                if (_currentFPS > _maxFPS) {
                    _maxFPS = _currentFPS;
                }

                // The window restarts at its full length, so any overshoot past zero is dropped
                // rather than carried over.
                _interval = _givenInterval;
                _totalTime = 0;
                _frames = 0;

                if (onFPSUpdate != null) {
                    onFPSUpdate();
                }
            }
        }

        public static float CurrentFPS {
            get {
                return instance._currentFPS;
            }
        }

        public static float MinFPS {
            get {
                return instance._minFPS;
            }
        }

        public static float MaxFPS {
            get {
                return instance._maxFPS;
            }
        }

        public static void ResetMinMax() {
            instance._maxFPS = instance._currentFPS;
            instance._minFPS = instance._currentFPS;

            if (instance.onFPSReset != null) {
                instance.onFPSReset();
            }
        }
    }
}
