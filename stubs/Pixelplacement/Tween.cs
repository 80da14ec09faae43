// stand-in for the pixelplacement tween library: eases a value from start to end as frames play
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pixelplacement {

	public class Tween : MonoBehaviour {

		public enum LoopType { None }

		public static Func<float, float> EaseOutStrong = _t => 1 - MathF.Pow(1 - _t, 4);
		public static Func<float, float> EaseOutBack = _t => 1 + 2.70158f * MathF.Pow(_t - 1, 3) + 1.70158f * MathF.Pow(_t - 1, 2);

		private static Tween runner;
		private List<Func<bool>> tweens = new List<Func<bool>>();

		/// <summary>
		/// The loop and timescale arguments are ignored here, so each tween plays once on game
		/// time, whereas the Pixelplacement library honours both.
		/// </summary>
		public static void LocalScale(Transform _target, Vector3 _start, Vector3 _end, float _duration, float _delay, Func<float, float> _ease = null, LoopType _loop = LoopType.None, Action _startCallback = null, Action _completeCallback = null, bool _obeyTimescale = true) {
			Run(_duration, _delay, _ease, _startCallback, _completeCallback, _t => _target.localScale = _start + (_end - _start) * _t);
		}

		public static void LocalScale(Transform _target, Vector3 _end, float _duration, float _delay, Func<float, float> _ease = null, LoopType _loop = LoopType.None, Action _startCallback = null, Action _completeCallback = null, bool _obeyTimescale = true) {
			LocalScale(_target, _target.localScale, _end, _duration, _delay, _ease, _loop, _startCallback, _completeCallback);
		}

		public static void CanvasGroupAlpha(CanvasGroup _target, float _end, float _duration, float _delay, Func<float, float> _ease = null, LoopType _loop = LoopType.None, Action _startCallback = null, Action _completeCallback = null, bool _obeyTimescale = true) {
			float start = _target.alpha;
			Run(_duration, _delay, _ease, _startCallback, _completeCallback, _t => _target.alpha = start + (_end - start) * _t);
		}

		private static void Run(float _duration, float _delay, Func<float, float> _ease, Action _startCallback, Action _completeCallback, Action<float> _set) {
			if (!runner) {
				runner = new GameObject("tween").AddComponent<Tween>();
				DontDestroyOnLoad(runner.gameObject);
			}
			float begin = Time.time + _delay;
			bool started = false;
			runner.tweens.Add(() => {
				if (Time.time < begin) {
					return false;
				}
				if (!started) {
					started = true;
					_startCallback?.Invoke();
				}
				float t = Mathf.Clamp((Time.time - begin) / _duration, 0, 1);
				_set((_ease ?? (_x => _x))(t));
				if (t < 1) {
					return false;
				}
				_completeCallback?.Invoke();
				return true;
			});
		}

		private void Update() {
			foreach (Func<bool> tween in tweens.ToList()) {
				if (tween()) {
					tweens.Remove(tween);
				}
			}
		}

	}

}
