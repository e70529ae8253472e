// Engine stand-in, host side: not Unity's API. Only the start (start/) and the tests call it, to do
// what the engine and the device do for a game: reset the world, point Resources at a folder,
// register and load scenes, run frames, and feed the screen, touches, mouse, keys and tilt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Seconds one frame lasts when Application.targetFrameRate is not set.</summary>
		public static float FrameTime = 1f / 60f;

		/// <summary>Exceptions that scripts threw (Unity logs them and goes on).</summary>
		public static IReadOnlyList<Exception> Exceptions { get { return Engine.exceptions; } }
		public static bool HasQuit { get { return Application.hasQuit; } }

		/// <summary>An empty world: the old objects destroyed, no scenes, the clock at zero, no input, Random seeded with 0.</summary>
		public static void Reset()
		{
			// The old world ends as a scene does: its scripts get OnDisable and OnDestroy.
			foreach(GameObject root in Engine.SceneObjects().Where(g => g.transform.parent == null)) Engine.DestroyNow(root);
			Engine.Reset();
			Time.Reset();
			Application.Reset();
			Input.Reset();
			Physics.Reset();
			Resources.Reset();
			Random.seed = 0;
			Screen.width = 960; Screen.height = 640;
		}

		public static string ResourcesFolder { get { return Resources.folder; } set { Resources.folder = value; Resources.Reset(); } }

		public static void RegisterScene(string name, Action build)
		{
			if(!Engine.sceneOrder.Contains(name)) Engine.sceneOrder.Add(name);
			Engine.scenes[name] = build;
		}

		/// <summary>Loads a scene now, as Application.LoadLevel does at the end of a frame.</summary>
		public static void LoadScene(string name) { Engine.LoadLevelNow(name); }

		/// <summary>Builds the objects of every prefab-format file in a folder straight into the scene, as a scene loads.</summary>
		public static void BuildScene(string folder)
		{
			PrefabLoader.Build(System.IO.Directory.GetFiles(folder, "*.prefab").OrderBy(f => f, StringComparer.Ordinal), false);
		}

		public static void Step() { Engine.Step(Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : FrameTime); }
		public static void Step(float deltaTime) { Engine.Step(deltaTime); }
		public static void RunFrames(int frames) { for(int i = 0; i < frames && !HasQuit; i++) Step(); }
		public static void Run(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds - 1e-5f;
			while(Time.realtimeSinceStartup < end && !HasQuit) Step();
		}

		public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetSystemLanguage(SystemLanguage language) { Application.systemLanguage = language; }
		public static void SetInternetReachability(NetworkReachability reachability) { Application.internetReachability = reachability; }

		public static void TouchBegin(int fingerId, Vector2 position) { Input.TouchDown(fingerId, position); }
		public static void TouchMove(int fingerId, Vector2 position) { Input.TouchMove(fingerId, position); }
		public static void TouchEnd(int fingerId) { Input.TouchUp(fingerId); }
		public static void SetMousePosition(Vector2 position) { Input.mousePosition = position; }
		public static void MouseDown(int button) { Input.MouseDown(button); }
		public static void MouseUp(int button) { Input.MouseUp(button); }
		public static void KeyDown(string key) { Input.KeyDown(key); }
		public static void KeyUp(string key) { Input.KeyUp(key); }
		public static void SetAcceleration(Vector3 acceleration) { Input.acceleration = acceleration; }

		public static void Pause() { Engine.Broadcast("OnApplicationPause", true, true); }
		public static void Resume() { Engine.Broadcast("OnApplicationPause", false, true); }
		public static void Quit() { Engine.Quit(); }
		public static void SeedRandom(int seed) { Random.seed = seed; }
	}
}
