// Stand-in for DOTween (DG.Tweening): tweens stepped by Time.deltaTime from a runner object kept across scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	public delegate void TweenCallback();

	/// <summary>
	/// This stub has only four eases; DOTween defines many more.
	/// </summary>
	public enum Ease { Linear, OutQuad, OutSine, InOutSine }

	public class Tween {
		internal float delay, waited, time, duration;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onUpdate, onComplete;
		internal bool started, done;
		internal DOTweenRunner owner;

		// Autoplay: a new tween joins the runner's list.
		internal Tween() { owner = DOTween.R; owner.tweens.Add(this); }

		internal virtual bool alive => true;
		internal virtual void begin() { }
		internal virtual bool advance(float dt) => true;

		// Advances by dt; true once finished or dropped.
		internal bool step(float dt) {
			if (done) return true;
			if (!alive) return done = true;
			waited += dt;
			if (waited < delay) return false;
			if (!started) { started = true; dt = waited - delay; begin(); }
			bool end = advance(dt);
			if (onUpdate != null) onUpdate();
			if (end) { done = true; if (onComplete != null) onComplete(); }
			return end;
		}

		public CustomYieldInstruction WaitForCompletion() => new Wait { t = this };

		class Wait : CustomYieldInstruction {
			internal Tween t;
			public override bool keepWaiting => !t.done && t.owner;
		}
	}

	public class Tweener : Tween {
		internal Transform target;
		internal bool targeted;
		internal Action from;
		internal Action<float> set;

		internal override bool alive => !targeted || target && target.gameObject;
		internal override void begin() => from();
		internal override bool advance(float dt) {
			time += dt;
			float f = duration > 0 ? Mathf.Min(time / duration, 1) : 1;
			set(f < 1 ? DOTween.eval(ease, f) : 1);
			return f >= 1;
		}
	}

	public class Sequence : Tween {
		List<Tween> list = new List<Tween>();
		int i;

		// An appended tween plays only inside the sequence.
		public Sequence Append(Tween t) { owner.tweens.Remove(t); list.Add(t); return this; }

		internal override bool advance(float dt) {
			while (i < list.Count && list[i].step(dt)) { i++; dt = 0; }
			return i >= list.Count;
		}
	}

	class DOTweenRunner : MonoBehaviour {
		internal List<Tween> tweens = new List<Tween>();

		void Update() {
			foreach (Tween t in tweens.ToArray())
				if (tweens.Contains(t) && t.step(Time.deltaTime)) tweens.Remove(t);
		}
	}

	public static class DOTween {
		static DOTweenRunner runner;

		// Made on first use, and again (old tweens dropped) once destroyed.
		internal static DOTweenRunner R {
			get {
				if (!runner) {
					runner = new GameObject("DOTween").AddComponent<DOTweenRunner>();
					UnityEngine.Object.DontDestroyOnLoad(runner.gameObject);
				}
				return runner;
			}
		}

		internal static float eval(Ease e, float f) {
			switch (e) {
				case Ease.Linear: return f;
				case Ease.OutSine: return Mathf.Sin(f * Mathf.PI / 2);
				case Ease.InOutSine: return (1 - Mathf.Cos(f * Mathf.PI)) / 2;
				default: return f * (2 - f);
			}
		}

		/// <summary>
		/// Getter and setter are Func and Action here, whereas DOTween's To takes its own DOGetter
		/// and DOSetter delegate types.
		/// </summary>
		public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) {
			float a = 0;
			return new Tweener { duration = duration, from = () => a = getter(), set = f => setter(f < 1 ? a + (endValue - a) * f : endValue) };
		}

		public static Sequence Sequence() => new Sequence();

		public static int KillAll(bool complete = false) {
			Tween[] all = R.tweens.ToArray();
			R.tweens.Clear();
			foreach (Tween t in all) {
				if (complete) while (!t.step(1e9f)) { }
				t.done = true;
			}
			return all.Length;
		}

		public static int TotalPlayingTweens() => R.tweens.FindAll(t => !t.done && t.alive).Count;
	}

	public static class TweenExtensions {
		public static T SetEase<T>(this T t, Ease e) where T : Tween { t.ease = e; return t; }
		public static T SetDelay<T>(this T t, float d) where T : Tween { t.delay = d; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback c) where T : Tween { t.onUpdate = c; return t; }
		public static T OnComplete<T>(this T t, TweenCallback c) where T : Tween { t.onComplete = c; return t; }
		public static T Play<T>(this T t) where T : Tween => t;

		static Tweener make(Transform t, float d, Action from, Action<float> set) =>
			new Tweener { target = t, targeted = true, duration = d, from = from, set = set };

		public static Tweener DOMove(this Transform t, Vector3 end, float duration) {
			Vector3 a = Vector3.zero;
			return make(t, duration, () => a = t.position, f => t.position = f < 1 ? a + (end - a) * f : end);
		}

		public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);

		public static Tweener DOScale(this Transform t, Vector3 end, float duration) {
			Vector3 a = Vector3.zero;
			return make(t, duration, () => a = t.localScale, f => t.localScale = f < 1 ? a + (end - a) * f : end);
		}

		// Damped sine on localEulerAngles: vibrato half swings (the back swings scaled by elasticity), ending where it began.
		public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) {
			Vector3 a = Vector3.zero;
			Tweener tw = make(t, duration, () => a = t.localEulerAngles, f => {
				float s = Mathf.Sin(f * vibrato * Mathf.PI) * (1 - f);
				t.localEulerAngles = f < 1 ? a + punch * (s < 0 ? s * elasticity : s) : a;
			});
			tw.ease = Ease.Linear;
			return tw;
		}
	}
}
