// Stand-in for iTween's easing (iTween.EaseType and the curves behind it): the ease types the game
// names, each a curve from 0 at the start to 1 at the end, plus the decaying wave of punches.
using UnityEngine;

public partial class iTween
{
	public enum EaseType
	{
		linear,
		easeOutQuad,
		easeInOutQuad,
		easeOutCubic,
		easeInOutCubic,
		easeInExpo,
		easeOutExpo,
		easeInOutCirc,
		easeInBounce,
		easeOutBounce,
		easeOutElastic
	}

	/// <summary>The eased progress for linear progress t (0..1); bounce and elastic curves overshoot.</summary>
	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeOutQuad:
				return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(2f - 2f * t, 2f) / 2f;
			case EaseType.easeOutCubic:
				return 1f - Mathf.Pow(1f - t, 3f);
			case EaseType.easeInOutCubic:
				return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(2f - 2f * t, 3f) / 2f;
			case EaseType.easeInExpo:
				return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
			case EaseType.easeOutExpo:
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutCirc:
				return t < 0.5f
					? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f
					: (Mathf.Sqrt(1f - Mathf.Pow(2f - 2f * t, 2f)) + 1f) / 2f;
			case EaseType.easeInBounce:
				return 1f - BounceOut(1f - t);
			case EaseType.easeOutBounce:
				return BounceOut(t);
			case EaseType.easeOutElastic:
				if (t <= 0f) return 0f;
				if (t >= 1f) return 1f;
				// Decaying swing around 1 with a period of 0.3 of the tween.
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
			default:
				return t;
		}
	}

	/// <summary>A ball dropped onto the end value: four arcs of falling heights (1, 1/4, 1/16, 1/64).</summary>
	static float BounceOut(float t)
	{
		const float g = 7.5625f;   // 1 / (1/2.75)^2: the first arc lands exactly at t = 1/2.75
		if (t < 1f / 2.75f)
			return g * t * t;
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return g * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return g * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return g * t * t + 0.984375f;
	}

	/// <summary>A punch: out to about the full amount at once, then three swings dying away to 0 at the end.</summary>
	static float Punch(float t)
	{
		if (t <= 0f || t >= 1f)
			return 0f;
		return Mathf.Sin(t * 3f * 2f * Mathf.PI) * (1f - t) * (1f - t) / 0.84f;
	}
}
