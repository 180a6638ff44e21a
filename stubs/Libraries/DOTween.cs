// Stand-in for DOTween (DG.Tweening): real tweens, driven each frame by an updater object that
// is kept across scene loads; only the shortcuts and settings the game calls.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins.Options
{
	public struct VectorOptions { }
	public struct ColorOptions { }
}

namespace DG.Tweening.Core
{
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		internal TweenerCore(object target, float duration, Action begin, Action<float, float> apply) : base(target, duration, begin, apply) { }
	}
}

namespace DG.Tweening
{
	public enum Ease { Linear = 1, OutQuad = 6, InBack = 26, OutBack = 27 }

	public delegate void TweenCallback();

	public abstract class Tween
	{
		internal object target;
		internal float duration;
		internal float elapsed;
		internal Ease ease = Ease.OutQuad;
		internal bool unscaled;
		internal bool started;
		internal bool done;
		internal Sequence owner;
		internal TweenCallback onComplete;

		internal abstract void Begin();
		internal abstract void Apply(float progress, float previous);

		internal static float Evaluate(Ease ease, float t)
		{
			const float s = 1.70158f;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InBack: return t * t * ((s + 1) * t - s);
				case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
				default: return t * (2 - t);
			}
		}

		internal bool TargetGone
		{
			get
			{
				UnityEngine.Object o = target as UnityEngine.Object;
				return !ReferenceEquals(o, null) && o == null;
			}
		}

		/// <summary>
		/// Moves the tween on; returns the time left over once it has completed.
		/// </summary>
		internal virtual float Step(float dt)
		{
			if (TargetGone) { done = true; return 0; }
			if (!started) { started = true; Begin(); }
			float before = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 0;
			elapsed += dt;
			float now = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
			Apply(Evaluate(ease, now), Evaluate(ease, before));
			if (now < 1) return -1;
			done = true;
			if (onComplete != null) onComplete();
			return elapsed - duration;
		}

		internal virtual bool Targets(object o) { return !done && ReferenceEquals(target, o); }
	}

	public class Tweener : Tween
	{
		private readonly Action _begin;
		private readonly Action<float, float> _apply;

		internal Tweener(object target, float duration, Action begin, Action<float, float> apply)
		{
			this.target = target;
			this.duration = duration;
			_begin = begin;
			_apply = apply;
			DOTween.Add(this);
		}

		internal override void Begin() { if (_begin != null) _begin(); }
		internal override void Apply(float progress, float previous) { _apply(progress, previous); }
	}

	public class Sequence : Tween
	{
		private readonly List<Tween> _tweens = new List<Tween>();
		private int _current;

		internal Sequence() { DOTween.Add(this); }

		public Sequence Append(Tween t)
		{
			DOTween.Remove(t);
			t.owner = this;
			_tweens.Add(t);
			duration += t.duration;
			return this;
		}

		internal override void Begin() { }
		/// <summary>
		/// A sequence only steps its parts in turn, so an ease set on a Sequence changes nothing
		/// here, unlike DOTween, where a sequence's ease shapes its whole timeline.
		/// </summary>
		internal override void Apply(float progress, float previous) { }

		internal override float Step(float dt)
		{
			started = true;
			while (_current < _tweens.Count)
			{
				float left = _tweens[_current].Step(dt);
				if (left < 0) return -1;
				_current++;
				dt = left;
			}
			done = true;
			if (onComplete != null) onComplete();
			return dt;
		}

		internal override bool Targets(object o)
		{
			if (done) return false;
			for (int i = _current; i < _tweens.Count; ++i) if (_tweens[i].Targets(o)) return true;
			return false;
		}
	}

	/// <summary>
	/// The updater DOTween makes for itself, kept across scene loads.
	/// </summary>
	public class DOTweenComponent : MonoBehaviour
	{
		private void Update() { DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime); }
	}

	public static class DOTween
	{
		private static readonly List<Tween> _tweens = new List<Tween>();
		private static DOTweenComponent _component;

		internal static void Add(Tween t)
		{
			if (_component == null)
			{
				_tweens.Clear();
				GameObject go = new GameObject("[DOTween]", typeof(DOTweenComponent));
				UnityEngine.Object.DontDestroyOnLoad(go);
				_component = go.GetComponent<DOTweenComponent>();
			}
			_tweens.Add(t);
		}

		internal static void Remove(Tween t) { _tweens.Remove(t); }

		internal static void Update(float scaled, float unscaled)
		{
			foreach (Tween t in _tweens.ToArray())
			{
				if (t.done) continue;
				try { t.Step(t.unscaled ? unscaled : scaled); }
				catch (Exception e) { t.done = true; UnityEngine.Debug.LogException(e); }
			}
			_tweens.RemoveAll(t => t.done);
		}

		public static bool IsTweening(object targetOrId)
		{
			foreach (Tween t in _tweens) if (t.Targets(targetOrId)) return true;
			return false;
		}

		public static Sequence Sequence() { return new Sequence(); }
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

		/// <summary>
		/// True: the tween runs in unscaled time (it goes on while Time.timeScale is 0).
		/// </summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.unscaled = isIndependentUpdate;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class ShortcutExtensions
	{
		private static TweenerCore<Vector3, Vector3, VectorOptions> Vector(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, float, Vector3> at)
		{
			Vector3 start = Vector3.zero;
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration, () => { start = get(); }, (p, prev) => set(at(start, p)));
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, duration, () => target.localScale, v => target.localScale = v, (s, p) => Vector3.LerpUnclamped(s, endValue, p));
		}

		/// <summary>
		/// Adds to the scale what it gained since the last step, so two can run at once.
		/// </summary>
		public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
		{
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration, null, (p, prev) => target.localScale += byValue * (p - prev));
		}

		/// <summary>
		/// The snapping argument is ignored here and in DOPunchPosition and DOShakePosition, unlike
		/// DOTween, where true rounds the tweened values to whole numbers.
		/// </summary>
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Vector(target, duration, () => target.localPosition, v => target.localPosition = v,
				(s, p) => new Vector3(s.x + (endValue - s.x) * p, s.y, s.z));
		}

		private static Vector3 Punch(Vector3 start, Vector3 punch, float p, int vibrato, float elasticity)
		{
			if (p >= 1) return start;
			float wave = Mathf.Sin(p * Mathf.Max(1, vibrato) * (float)Math.PI) * (1 - p) * (p < 0.1f ? 1 : Mathf.Max(0.1f, elasticity));
			return start + punch * wave;
		}

		/// <summary>
		/// Punch tweens swing around the start and end back on it.
		/// </summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			return Vector(target, duration, () => target.localScale, v => target.localScale = v, (s, p) => Punch(s, punch, p, vibrato, elasticity)).SetEase(Ease.Linear);
		}

		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
		{
			return Vector(target, duration, () => target.localPosition, v => target.localPosition = v, (s, p) => Punch(s, punch, p, vibrato, elasticity)).SetEase(Ease.Linear);
		}

		/// <summary>
		/// Random offsets up to strength, fading out, ending on the start position.
		/// </summary>
		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			// Vibrato and randomness are ignored, and a fresh x and y offset is drawn on every
			// step, unlike DOTween, where vibrato sets how much the shake vibrates and randomness
			// sets how random its direction is.
			return Vector(target, duration, () => target.localPosition, v => target.localPosition = v, (s, p) =>
			{
				if (p >= 1) return s;
				float amount = strength * (fadeOut ? 1 - p : 1);
				return s + new Vector3(UnityEngine.Random.Range(-amount, amount), UnityEngine.Random.Range(-amount, amount), 0);
			}).SetEase(Ease.Linear);
		}

		private static TweenerCore<Color, Color, ColorOptions> Fade(Graphic target, float endValue, float duration)
		{
			float start = 0;
			return new TweenerCore<Color, Color, ColorOptions>(target, duration, () => { start = target.color.a; }, (p, prev) =>
			{
				Color c = target.color;
				c.a = start + (endValue - start) * p;
				target.color = c;
			});
		}

		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) { return Fade(target, endValue, duration); }
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration) { return Fade(target, endValue, duration); }
	}
}
