using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds and music through AudioSource components: a sound at a position plays
/// on its own small object under the manager, a sound on an object plays on a source added to
/// that object. A source that is not looping is removed when its clip is over, and any source is
/// removed once it is stopped. While sound is muted nothing new plays (the calls give null) and
/// the sources still running are muted.
/// </summary>
public class SoundManager : MonoBehaviour
{
	#region Properties
	private static SoundManager sharedInstance;

	/// <summary>
	/// The manager of the scene; one is made on its own object if no scene object carries one.
	/// </summary>
	public static SoundManager instance
	{
		get
		{
			if (sharedInstance == null)
			{
				new GameObject("SoundManager").AddComponent<SoundManager>();
			}
			return sharedInstance;
		}
	}

	private const string SOUND_FOLDER = "Sounds/";

	private class PlayingSound
	{
		public AudioSource source;
		public float endTime;
		public bool isOwnObject;
	}

	private bool isSoundMuted;
	private Dictionary<SoundEnum, AudioClip> soundClips = new Dictionary<SoundEnum, AudioClip>();
	private List<PlayingSound> playingSounds = new List<PlayingSound>();
	private Dictionary<MusicChannel, AudioSource> musicSources = new Dictionary<MusicChannel, AudioSource>();
	#endregion

	#region Life
	private void Awake()
	{
		sharedInstance = this;
		this.isSoundMuted = GameModel.gameMuted;
	}

	private void Start()
	{
		// GameModel reads the saved mute flag in its Awake, which may run after this one's.
		this.SetSoundMute(GameModel.gameMuted);
	}

	private void OnDestroy()
	{
		if (sharedInstance == this)
		{
			sharedInstance = null;
		}
	}

	private void Update()
	{
		float aNow = Time.time;
		for (int i = this.playingSounds.Count - 1; i >= 0; i--)
		{
			PlayingSound aSound = this.playingSounds[i];
			AudioSource aSource = aSound.source;
			if (aSource == null)
			{
				this.playingSounds.RemoveAt(i);
				continue;
			}
			if (aSource.isPlaying && (aSource.loop || aNow < aSound.endTime))
			{
				continue;
			}

			aSource.Stop();
			this.playingSounds.RemoveAt(i);
			if (aSound.isOwnObject)
			{
				Destroy(aSource.gameObject);
			}
			else
			{
				Destroy(aSource);
			}
		}
	}
	#endregion

	#region Mute
	public void SetSoundMute(bool iIsMuted)
	{
		this.isSoundMuted = iIsMuted;
		foreach (PlayingSound aSound in this.playingSounds)
		{
			if (aSound.source != null)
			{
				aSound.source.mute = iIsMuted;
			}
		}
	}

	public bool IsSoundMuted()
	{
		return this.isSoundMuted;
	}
	#endregion

	#region Sounds
	/// <summary>
	/// One of the interface sounds.
	/// </summary>
	public AudioSource PlaySound(SoundEnum iSound)
	{
		return this.PlaySound(this.GetClip(iSound));
	}

	public AudioSource PlaySound(SoundEnum iSound, Vector3 iPosition)
	{
		return this.PlaySound(this.GetClip(iSound), iPosition);
	}

	public AudioSource PlaySound(AudioClip iClip)
	{
		return this.PlaySound(iClip, this.transform.position, 1f);
	}

	public AudioSource PlaySound(AudioClip iClip, Vector3 iPosition)
	{
		return this.PlaySound(iClip, iPosition, 1f);
	}

	public AudioSource PlaySound(AudioClip iClip, Vector3 iPosition, float iVolume)
	{
		if (iClip == null || this.isSoundMuted)
		{
			return null;
		}

		GameObject aSoundObject = new GameObject("Sound " + iClip.name);
		aSoundObject.transform.parent = this.transform;
		aSoundObject.transform.position = iPosition;
		AudioSource aSource = aSoundObject.AddComponent<AudioSource>();
		return this.Play(aSource, iClip, iVolume, false, true);
	}

	/// <summary>
	/// Plays on the object itself, so the sound goes when the object does.
	/// </summary>
	public AudioSource PlaySound(AudioClip iClip, GameObject iGameObject)
	{
		if (iGameObject == null)
		{
			return this.PlaySound(iClip);
		}
		if (iClip == null || this.isSoundMuted)
		{
			return null;
		}

		AudioSource aSource = iGameObject.AddComponent<AudioSource>();
		return this.Play(aSource, iClip, 1f, false, false);
	}

	/// <summary>
	/// One clip of the set, picked at random.
	/// </summary>
	public AudioSource PlaySound(AudioClip[] iClips)
	{
		return this.PlaySound(PickClip(iClips));
	}

	public AudioSource PlaySound(AudioClip[] iClips, Vector3 iPosition)
	{
		return this.PlaySound(PickClip(iClips), iPosition, 1f);
	}

	public AudioSource PlaySound(AudioClip[] iClips, Vector3 iPosition, float iVolume)
	{
		return this.PlaySound(PickClip(iClips), iPosition, iVolume);
	}

	public AudioSource PlaySound(AudioClip[] iClips, GameObject iGameObject)
	{
		return this.PlaySound(PickClip(iClips), iGameObject);
	}
	#endregion

	#region Music
	/// <summary>
	/// Plays music on the object (or on the manager's own object when null). A new music of a
	/// channel other than None stops the one playing on that channel.
	/// </summary>
	public AudioSource PlayMusic(AudioClip iClip, MusicChannel iChannel, float iVolume, bool iIsLooping, GameObject iGameObject)
	{
		AudioSource aPrevious;
		if (iChannel != MusicChannel.None && this.musicSources.TryGetValue(iChannel, out aPrevious))
		{
			if (aPrevious != null)
			{
				aPrevious.Stop();
			}
			this.musicSources.Remove(iChannel);
		}

		if (iClip == null || this.isSoundMuted)
		{
			return null;
		}

		AudioSource aSource;
		bool isOwnObject = iGameObject == null;
		if (isOwnObject)
		{
			GameObject aMusicObject = new GameObject("Music " + iClip.name);
			aMusicObject.transform.parent = this.transform;
			aMusicObject.transform.localPosition = Vector3.zero;
			aSource = aMusicObject.AddComponent<AudioSource>();
		}
		else
		{
			aSource = iGameObject.AddComponent<AudioSource>();
		}

		this.Play(aSource, iClip, iVolume, iIsLooping, isOwnObject);
		if (iChannel != MusicChannel.None)
		{
			this.musicSources[iChannel] = aSource;
		}
		return aSource;
	}
	#endregion

	#region Helpers
	private AudioSource Play(AudioSource iSource, AudioClip iClip, float iVolume, bool iIsLooping, bool iIsOwnObject)
	{
		iSource.playOnAwake = false;
		iSource.clip = iClip;
		iSource.volume = Mathf.Clamp01(iVolume);
		iSource.loop = iIsLooping;
		iSource.mute = this.isSoundMuted;
		iSource.Play();

		PlayingSound aSound = new PlayingSound();
		aSound.source = iSource;
		aSound.endTime = Time.time + iClip.length / Mathf.Max(0.01f, Mathf.Abs(iSource.pitch));
		aSound.isOwnObject = iIsOwnObject;
		this.playingSounds.Add(aSound);
		return iSource;
	}

	private AudioClip GetClip(SoundEnum iSound)
	{
		AudioClip aClip;
		if (!this.soundClips.TryGetValue(iSound, out aClip) || aClip == null)
		{
			aClip = Resources.Load(SOUND_FOLDER + iSound, typeof(AudioClip)) as AudioClip;
			this.soundClips[iSound] = aClip;
		}
		return aClip;
	}

	private static AudioClip PickClip(AudioClip[] iClips)
	{
		if (iClips == null || iClips.Length == 0)
		{
			return null;
		}
		return iClips[UnityEngine.Random.Range(0, iClips.Length)];
	}
	#endregion
}
