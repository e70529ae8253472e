using System.Collections;
using UnityEngine;

/// <summary>
/// Everyplay Script.
/// This class extends MonoBehaviour, e.g. for handling
/// the lifecycle of the Everyplay object.
/// </summary>
public class EveryplayManager : MonoBehaviour 
{
	// boolean indicating whether everplay has been setup properly for recording videos
	// if false then no button will show
	private static bool canRecordEveryplayVideo;
	private static bool canViewEveryplayUI;
	private static bool isConfigured;

	/// <summary>
	/// Private constructor; the component is still made by Unity when attached to an object.
	/// </summary>
	private EveryplayManager()
	{
	}
	
	/// <summary>
	/// Set only in Start, and only off low-end devices; every other check needs it.
	/// </summary>
	static bool everyplaySpawned = false;

	public static bool recordedAtLeastOnce{
		get;
		private set;
	}
	
	// Use this for initialization
	void Start () 
	{
		if(!GameModel.IsLowEndDevice())
		{
			Debug.Log("Spawning Everyplay");
			everyplaySpawned = true;
			recordedAtLeastOnce = false;
			
			// Configuration waits two seconds after Start.
			StartCoroutine(ConfigureEveryplaySoon());
		}
	}
	
	private IEnumerator ConfigureEveryplaySoon()
	{
		yield return new WaitForSeconds(2f);
		ConfigureEveryplay();
	}
	
	public static void ConfigureEveryplay()
	{
		// Runs at most once until ResetConfigure clears the flag.
		if(isConfigured || !everyplaySpawned)
		return;
		Debug.Log("Configuring Everyplay");
		Debug.Log("Everyplay not supported on this device. Everyplay: " + Everyplay.IsSupported());
		
		isConfigured = true;
	}

	public static bool CanDoEveryPlay()
	{
		bool canDo = false;
		// Returns false until a player model exists, before any other test.
		if(GameModel.instance.playerModel == null)
			 return false;
		
		if(!GameModel.allowEveryPlay)
			return false;

		if(canRecordEveryplayVideo && canViewEveryplayUI
			&&	GameModel.instance.serverVars.enableEveryPlay
			&&  GameModel.instance.playerModel.playerInfo.GetLevel() >= GHConst.LEVEL_TO_BE_SHOWN_EVERYPLAY)
			canDo = true;
		
		// Test mode forces true past every other check, though a missing player model or
		// allowEveryPlay still return false first.
		if(GameModel.isTestMode)
			canDo = true;

		Debug.Log("cand do eveyrplay:" + canDo);
		return canDo;
	}



	/// <summary>
	/// Checks device support and spawn state directly instead of the recording and viewing flags.
	/// </summary>
	public static bool CanDoEveryPlay2()
	{
		bool canDo = false;
		if(GameModel.instance.playerModel == null)
			return false;
		
		if(everyplaySpawned && !GameModel.IsLowEndDevice() && GameModel.instance.serverVars.enableEveryPlay
		   && Everyplay.IsSupported()
		   && GameModel.instance.playerModel.playerInfo.GetLevel() >= GHConst.LEVEL_TO_BE_SHOWN_EVERYPLAY)
			canDo = true;
		
			return canDo;
	}
	
	public static void StartRecording()
	{
		if(canRecordEveryplayVideo)
		{
			Debug.LogError("every play START--");
			Everyplay.StartRecording();
			recordedAtLeastOnce = true;
		}
	}
	
	public static void StopRecording()
	{
		if(canRecordEveryplayVideo)
		{
			Debug.LogError("every play STOP");

			Everyplay.StopRecording();
		}
	}

	public static void ShowLastRecording()
	{
		if(canRecordEveryplayVideo)
		{
			Everyplay.PlayLastRecording();
		} 
	}
	
	public static void OpenEveryplay()
	{
		if(canViewEveryplayUI)
		{
			Everyplay.ShowWithPath("/beat-the-boss-3");
		}
	}
	
	public static void SetMetadata(string key, object value)
	{
		// Metadata is sent only when recording is allowed.
		if(canRecordEveryplayVideo) /// give benefitof doubt and give them the information
		{
			Everyplay.SetMetadata(key, value);
		}
	}
	
	public static bool ShowReplayButton
	{
		get{return canRecordEveryplayVideo;} /// give benefitof doubt and give them the information
	}
	
	public static bool CanViewEveryplayUI
	{
		get{return canViewEveryplayUI;} /// give benefitof doubt and give them the information
	}

	public static bool Configured
	{
		get{return isConfigured;}
	}

	/// <summary>
	/// Lets ConfigureEveryplay run again.
	/// </summary>
	public static void ResetConfigure()
	{
		isConfigured = false;
	}
	
	public static bool IsRecording
	{
		get{return Everyplay.IsRecording();}
	}
}
