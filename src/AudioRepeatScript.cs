using UnityEngine;

/// <summary>
/// Repeats a sound on its object over and over (a fire crackling, a hum, a buzz) from StartLoop to
/// StopLoop; one of loopSounds is picked at random each time the loop starts.
/// </summary>
public class AudioRepeatScript : MonoBehaviour
{
	public AudioClip[] loopSounds = new AudioClip[0];
	
	/// <summary>
	/// The loop starts by itself when the object starts.
	/// </summary>
	public bool playOnStart = false;
	
	private AudioSource loopSource;
	
	private void Start()
	{
		if (playOnStart)
		{
			StartLoop();
		}
	}
	
	private void OnDestroy()
	{
		StopLoop();
	}
	
	public void StartLoop()
	{
		if (loopSource != null && loopSource.isPlaying)
			return;
		
		loopSource = SoundManager.instance.PlaySound(loopSounds, gameObject);
		
		if (loopSource != null)
		{
			loopSource.loop = true;
		}
	}
	
	public void StopLoop()
	{
		if (loopSource != null)
		{
			loopSource.Stop();
		}
		
		loopSource = null;
	}
}
