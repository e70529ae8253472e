// Stand-in for the EZ GUI plug-in's Shake animation: after its delay, shakes an object's
// localPosition for its duration on the game's clock (each frame a random offset within the
// magnitude on each axis), puts it back, then calls the end delegate. It runs as a small component
// (ShakeRunner) added to the object; a new shake on an object replaces the one running there.
using System;
using UnityEngine;

public class Shake : EZAnimation
{
	internal GameObject subject;
	internal Vector3 magnitude;
	internal float oscillations;
	internal float duration;
	internal float delay;
	internal CompletionDelegate startDelegate;
	internal CompletionDelegate endDelegate;

	Shake()
	{
	}

	/// <summary>
	/// The oscillation count is kept but has no use here: the offsets are random.
	/// </summary>
	public static Shake Do(GameObject sub, Vector3 mag, float oscill, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		Shake aShake = new Shake();
		aShake.subject = sub;
		aShake.magnitude = mag;
		aShake.oscillations = oscill;
		aShake.duration = dur;
		aShake.delay = delay;
		aShake.startDelegate = startDel;
		aShake.endDelegate = del;
		if (sub == null)
			return aShake;

		ShakeRunner aRunner = sub.GetComponent<ShakeRunner>();
		if (aRunner == null)
			aRunner = sub.AddComponent<ShakeRunner>();
		aRunner.Run(aShake);
		return aShake;
	}
}

/// <summary>
/// Runs a Shake on its object: waits for the delay, then offsets localPosition each Update and
/// takes the offset back out when the time is up (so other movement of the object is kept).
/// </summary>
internal class ShakeRunner : MonoBehaviour
{
	[NonSerialized] Shake shake;
	[NonSerialized] float startTime;
	[NonSerialized] bool isStarted;
	[NonSerialized] Vector3 offset;

	internal void Run(Shake iShake)
	{
		// A new shake replaces the running one, which ends without its end delegate.
		RemoveOffset();
		shake = iShake;
		startTime = Time.time + iShake.delay;
		isStarted = false;
		if (iShake.delay <= 0f)
			Begin();
	}

	void Begin()
	{
		isStarted = true;
		if (shake.startDelegate != null)
			shake.startDelegate(shake);
	}

	void Update()
	{
		if (shake == null)
			return;
		if (!isStarted)
		{
			if (Time.time < startTime)
				return;
			Begin();
			if (shake == null || !isStarted)
				return;
		}

		RemoveOffset();
		if (Time.time - startTime >= shake.duration)
		{
			Shake done = shake;
			shake = null;
			if (done.endDelegate != null)
				done.endDelegate(done);
			return;
		}

		Vector3 mag = shake.magnitude;
		offset = new Vector3(
			UnityEngine.Random.Range(-mag.x, mag.x),
			UnityEngine.Random.Range(-mag.y, mag.y),
			UnityEngine.Random.Range(-mag.z, mag.z));
		transform.localPosition += offset;
	}

	void RemoveOffset()
	{
		if (offset != Vector3.zero)
		{
			transform.localPosition -= offset;
			offset = Vector3.zero;
		}
	}
}
