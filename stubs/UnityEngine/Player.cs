// Engine stand-in: Time, Application, Screen, Input, Debug and the small enums and types of the
// player. Values that a device would give are set by the host (EngineHost).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Always equals time here; in Unity, outside FixedUpdate, fixedTime is the start of the
		/// latest fixed step, so it can lag behind time.
		/// </summary>
		public static float fixedTime { get { return time; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		/// <summary>
		/// Not smoothed in this stub; Unity averages deltaTime over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		internal static bool inFixedStep;

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0f;
			fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0; inFixedStep = false;
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown, Hungarian = Hugarian
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return false; } }
		/// <summary>
		/// The working directory here; Unity gives a directory set aside for the app on the device.
		/// </summary>
		public static string persistentDataPath { get { return Environment.CurrentDirectory; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isLoadingLevel { get { return Engine.pendingLevel != null; } }
		public static int levelCount { get { return Engine.sceneOrder.Count; } }
		public static string lastOpenedURL { get; internal set; }
		internal static bool hasQuit;

		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void LoadLevel(int index) { LoadLevel(Engine.sceneOrder[index]); }
		public static void Quit() { Engine.quitRequested = true; }
		/// <summary>
		/// Only records the URL here; Unity opens it with the system.
		/// </summary>
		public static void OpenURL(string url) { lastOpenedURL = url; }

		internal static void Reset()
		{
			systemLanguage = SystemLanguage.English;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			targetFrameRate = -1; loadedLevel = -1; loadedLevelName = ""; lastOpenedURL = null; hasQuit = false;
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 960;
		public static int height { get; internal set; } = 640;
		public static float dpi { get; internal set; } = 160f;
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		/// <summary>
		/// Refresh rate is fixed at 60 here, and resolutions lists only this one entry; Unity
		/// reports the display's own rate.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool fullScreen { get; set; } = true;
	}

	/// <summary>The keys a phone has; Input reads each under its lower-case name ("escape" is Android's back key).</summary>
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public int tapCount { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		class Finger { public int id; public Vector2 pos, lastPos; public bool began, ended; }

		static List<Finger> fingers = new List<Finger>();
		static Touch[] frameTouches = new Touch[0];
		static bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		static bool[] mouseHeldFrame = new bool[3];
		static HashSet<string> keysHeld = new HashSet<string>(), keysDownQueued = new HashSet<string>(), keysUpQueued = new HashSet<string>();
		static HashSet<string> keysDown = new HashSet<string>(), keysUp = new HashSet<string>();
		static bool[] mouseDownQueued = new bool[3], mouseUpQueued = new bool[3];

		public static Vector3 mousePosition { get; internal set; }
		public static Vector3 acceleration { get; internal set; }
		/// <summary>
		/// Only stored here: every finger still shows up in touches, whereas Unity reports a single
		/// touch when this is false.
		/// </summary>
		public static bool multiTouchEnabled { get; set; } = true;
		public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch GetTouch(int index) { return frameTouches[index]; }
		public static bool GetMouseButton(int button) { return mouseHeldFrame[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
		/// <summary>
		/// An unknown key name just gives false here; Unity throws an ArgumentException for it.
		/// </summary>
		public static bool GetKey(string name) { return keysHeld.Contains(name) || keysDown.Contains(name); }
		public static bool GetKeyDown(string name) { return keysDown.Contains(name); }
		public static bool GetKeyUp(string name) { return keysUp.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetKey(key.ToString().ToLowerInvariant()); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString().ToLowerInvariant()); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(key.ToString().ToLowerInvariant()); }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || mouseDown.Any(b => b); } }

		#region Host side
		internal static void Reset()
		{
			fingers.Clear(); frameTouches = new Touch[0];
			for(int i = 0; i < 3; i++) mouseHeld[i] = mouseDown[i] = mouseUp[i] = mouseHeldFrame[i] = mouseDownQueued[i] = mouseUpQueued[i] = false;
			keysHeld.Clear(); keysDown.Clear(); keysUp.Clear(); keysDownQueued.Clear(); keysUpQueued.Clear();
			mousePosition = Vector3.zero; acceleration = Vector3.zero;
		}
		internal static void TouchDown(int id, Vector2 pos) { fingers.Add(new Finger { id = id, pos = pos, lastPos = pos, began = true }); }
		internal static void TouchMove(int id, Vector2 pos) { Finger f = fingers.LastOrDefault(x => x.id == id && !x.ended); if(f != null) f.pos = pos; }
		internal static void TouchUp(int id) { Finger f = fingers.LastOrDefault(x => x.id == id && !x.ended); if(f != null) f.ended = true; }
		internal static void MouseDown(int button) { mouseHeld[button] = true; mouseDownQueued[button] = true; }
		internal static void MouseUp(int button) { mouseHeld[button] = false; mouseUpQueued[button] = true; }
		internal static void KeyDown(string name) { keysHeld.Add(name); keysDownQueued.Add(name); }
		internal static void KeyUp(string name) { keysHeld.Remove(name); keysUpQueued.Add(name); }

		/// <summary>Turns what the host pressed since the last frame into this frame's touches, buttons and keys.</summary>
		internal static void BeginFrame()
		{
			List<Touch> list = new List<Touch>();
			foreach(Finger f in fingers.ToList())
			{
				TouchPhase phase = f.began ? TouchPhase.Began : f.ended ? TouchPhase.Ended : (f.pos != f.lastPos ? TouchPhase.Moved : TouchPhase.Stationary);
				// tapCount is always 1 and deltaTime is the frame's; Unity counts quick repeated
				// taps and gives the time since the touch last changed.
				list.Add(new Touch { fingerId = f.id, position = f.pos, deltaPosition = f.pos - f.lastPos, deltaTime = Time.deltaTime, tapCount = 1, phase = phase });
				if(f.began && f.ended) { f.began = false; continue; }
				f.began = false;
				f.lastPos = f.pos;
				if(f.ended) fingers.Remove(f);
			}
			frameTouches = list.ToArray();
			for(int i = 0; i < 3; i++)
			{
				mouseDown[i] = mouseDownQueued[i]; mouseUp[i] = mouseUpQueued[i];
				mouseHeldFrame[i] = mouseHeld[i] || mouseDown[i];
				mouseDownQueued[i] = mouseUpQueued[i] = false;
			}
			keysDown = new HashSet<string>(keysDownQueued); keysUp = new HashSet<string>(keysUpQueued);
			keysDownQueued.Clear(); keysUpQueued.Clear();
		}
		#endregion
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception)
		{
			Engine.exceptions.Add(exception);
			Console.WriteLine("Exception: " + exception);
		}
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
	}

	/// <summary>The device's local notifications: nothing is shown here, so there is nothing to cancel or clear.</summary>
	public static class NotificationServices
	{
		public static void CancelAllLocalNotifications() { }
		public static void ClearLocalNotifications() { }
	}

	public static class AndroidJNI
	{
		/// <summary>
		/// Attaches nothing here and returns 0, the JNI success code; Unity attaches the thread to
		/// the Java VM.
		/// </summary>
		public static int AttachCurrentThread() { return 0; }
	}
}
