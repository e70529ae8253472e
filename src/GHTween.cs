using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Runs GHTool's tweens on the object it sits on (GHTool adds it when needed). Each tween waits
/// for its delay, then changes its target every frame over its duration on the game clock, with
/// its easing, and ends exactly on its end value. A tween that sets a value ("To") replaces the
/// running tweens of the same channel; a tween that adds to a value ("By") runs alongside them.
/// </summary>
public class GHTween : MonoBehaviour
{
	public enum Channel
	{
		Position,
		Rotation,
		Scale,
		Alpha,
		TextAlpha
	}

	/// <summary>
	/// Called once when the tween begins (after its delay), to read the start values.
	/// </summary>
	public delegate void BeginDelegate();

	/// <summary>
	/// Called every frame with the eased progress now and at the previous call (0 before the
	/// first); both are 1 at the end, and Spring can go past 1 on the way.
	/// </summary>
	public delegate void ApplyDelegate(float iEased, float iPreviousEased);

	private class Tween
	{
		public Channel channel;
		public bool isAdditive;
		public float startTime;
		public float duration;
		public bool hasEasing;
		public EZAnimation.EASING_TYPE easing;
		public BeginDelegate begin;
		public ApplyDelegate apply;
		public bool hasBegun;
		public float lastEased;
	}

	[NonSerialized] private List<Tween> tweens = new List<Tween>();

	#region Running
	/// <summary>
	/// The object's tween runner, added if it has none.
	/// </summary>
	public static GHTween GetTweenOf(GameObject iGameObject)
	{
		GHTween aTween = iGameObject.GetComponent<GHTween>();
		if (aTween == null)
		{
			aTween = iGameObject.AddComponent<GHTween>();
		}
		return aTween;
	}

	/// <summary>
	/// Starts a tween. One with neither duration nor delay is done at once.
	/// </summary>
	public void Run(Channel iChannel, bool iIsAdditive, float iDuration, float iDelay, bool iHasEasing, EZAnimation.EASING_TYPE iEasing, BeginDelegate iBegin, ApplyDelegate iApply)
	{
		if (!iIsAdditive)
		{
			this.Stop(iChannel);
		}

		Tween aTween = new Tween();
		aTween.channel = iChannel;
		aTween.isAdditive = iIsAdditive;
		aTween.startTime = Time.time + Mathf.Max(0f, iDelay);
		aTween.duration = Mathf.Max(0f, iDuration);
		aTween.hasEasing = iHasEasing;
		aTween.easing = iEasing;
		aTween.begin = iBegin;
		aTween.apply = iApply;

		if (aTween.duration <= 0f && iDelay <= 0f)
		{
			this.Begin(aTween);
			aTween.apply(1f, 0f);
			return;
		}

		this.tweens.Add(aTween);
	}

	/// <summary>
	/// Stops the running tweens of one channel where they are.
	/// </summary>
	public void Stop(Channel iChannel)
	{
		this.tweens.RemoveAll(t => t.channel == iChannel);
	}

	/// <summary>
	/// Stops every running tween of the object where it is.
	/// </summary>
	public void StopAll()
	{
		this.tweens.Clear();
	}

	private void Update()
	{
		if (this.tweens.Count == 0)
		{
			return;
		}

		// A copy, as a tween's callback may start or stop others.
		foreach (Tween aTween in this.tweens.ToArray())
		{
			if (this.tweens.Contains(aTween))
			{
				this.Step(aTween);
			}
		}
	}

	private void Step(Tween iTween)
	{
		float aNow = Time.time;
		if (aNow < iTween.startTime)
		{
			return;
		}

		if (!iTween.hasBegun)
		{
			this.Begin(iTween);
		}

		float aProgress = iTween.duration <= 0f ? 1f : Mathf.Clamp01((aNow - iTween.startTime) / iTween.duration);
		float anEased = aProgress >= 1f ? 1f : Ease(iTween, aProgress);
		iTween.apply(anEased, iTween.lastEased);
		iTween.lastEased = anEased;

		if (aProgress >= 1f)
		{
			this.tweens.Remove(iTween);
		}
	}

	private void Begin(Tween iTween)
	{
		iTween.hasBegun = true;
		iTween.lastEased = 0f;
		if (iTween.begin != null)
		{
			iTween.begin();
		}
	}
	#endregion

	#region Easing
	private static float Ease(Tween iTween, float iProgress)
	{
		if (!iTween.hasEasing)
		{
			return iProgress;
		}

		switch (iTween.easing)
		{
			case EZAnimation.EASING_TYPE.Spring:
				// Overshoots the end a little and settles back on it.
				return (Mathf.Sin(iProgress * Mathf.PI * (0.2f + 2.5f * iProgress * iProgress * iProgress)) * Mathf.Pow(1f - iProgress, 2.2f) + iProgress) * (1f + 1.2f * (1f - iProgress));
			case EZAnimation.EASING_TYPE.ExponentialIn:
				return iProgress <= 0f ? 0f : Mathf.Pow(2f, 10f * (iProgress - 1f));
			case EZAnimation.EASING_TYPE.ExponentialOut:
				return iProgress >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * iProgress);
			default:
				return iProgress;
		}
	}
	#endregion
}
