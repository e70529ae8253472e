// Engine stand-in: the player loop on a simulated clock. Keeps the scene's objects, sends the
// messages that Unity sends (found by name at any access level), runs coroutines, Invoke,
// Destroy at the end of the frame, LoadLevel and the fixed physics steps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		enum Wait { Frame, Seconds, EndOfFrame, Fixed, Routine }

		class Running
		{
			public Coroutine co;
			public Wait wait;
			public int frame;
		}

		class InvokeEntry
		{
			public MonoBehaviour mb;
			public string method;
			public float at;
			public float repeat;
		}

		internal static bool loadingAsset;
		static List<GameObject> objects = new List<GameObject>();
		static List<Running> routines = new List<Running>();
		static List<InvokeEntry> invokes = new List<InvokeEntry>();
		static List<Object> pendingDestroy = new List<Object>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static List<string> sceneOrder = new List<string>();
		internal static string pendingLevel;
		internal static bool quitRequested;
		internal static List<Exception> exceptions = new List<Exception>();
		static float fixedAccumulator;
		static Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		internal static void Reset()
		{
			// The previous world ends as a scene does when another loads: its objects get OnDisable and
			// OnDestroy (so they leave the plug-ins' events) and compare equal to null from then on.
			foreach(GameObject go in SceneObjects().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
			objects.Clear(); routines.Clear(); invokes.Clear(); pendingDestroy.Clear();
			scenes.Clear(); sceneOrder.Clear(); exceptions.Clear();
			pendingLevel = null; quitRequested = false; fixedAccumulator = 0f; loadingAsset = false;
		}

		#region Objects
		internal static void Register(GameObject go) { objects.Add(go); }
		internal static List<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToList(); }
		internal static List<GameObject> Hierarchy(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			Collect(go.transform, list);
			return list;
		}
		static void Collect(Transform t, List<GameObject> list)
		{
			if(t.destroyed) return;
			list.Add(t.gameObject);
			foreach(Transform c in t.children.ToList()) Collect(c, list);
		}
		static IEnumerable<MonoBehaviour> Behaviours(GameObject go) { return go.components.OfType<MonoBehaviour>().Where(m => !m.destroyed).ToList(); }

		internal static Type FindType(string name)
		{
			if(typeCache.TryGetValue(name, out Type found)) return found;
			LoadReferences(Assembly.GetEntryAssembly(), new HashSet<string>());
			foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch(ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				found = types.FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Object).IsAssignableFrom(t));
				if(found != null) break;
			}
			if(found == null) throw new ArgumentException("No engine or game type named " + name);
			return typeCache[name] = found;
		}

		/// <summary>Loads the assemblies that the program references, so that a type named in a prefab is found before the code first used it.</summary>
		static void LoadReferences(Assembly assembly, HashSet<string> seen)
		{
			if(assembly == null) return;
			foreach(AssemblyName reference in assembly.GetReferencedAssemblies())
			{
				if(!seen.Add(reference.FullName) || reference.Name.StartsWith("System") || reference.Name.StartsWith("Microsoft")) continue;
				try { LoadReferences(Assembly.Load(reference), seen); } catch(System.IO.IOException) { }
			}
		}
		#endregion

		#region Messages
		static MethodInfo[] Methods(Type type, string name)
		{
			if(methodCache.TryGetValue((type, name), out MethodInfo[] ms)) return ms;
			List<MethodInfo> list = new List<MethodInfo>();
			for(Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if(m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return methodCache[(type, name)] = list.ToArray();
		}

		internal static bool HasMethod(MonoBehaviour mb, string name) { return Methods(mb.GetType(), name).Length > 0; }

		/// <summary>Calls the named method and returns what it returns (a coroutine's IEnumerator is not started).</summary>
		internal static object InvokeMethod(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			MethodInfo[] ms = Methods(mb.GetType(), name);
			if(ms.Length == 0) return null;
			MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms[0];
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { hasArg ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(m.IsStatic ? null : mb, args); }
			catch(TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>Sends a message to one behaviour: a method that returns IEnumerator runs as a coroutine.</summary>
		internal static bool Message(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
		{
			if(mb.destroyed || !HasMethod(mb, name)) return false;
			object result = InvokeMethod(mb, name, arg, hasArg);
			// Here any message whose method returns IEnumerator starts as a coroutine, including
			// Update, FixedUpdate and LateUpdate. Unity does not run those three as coroutines and
			// reports an error instead.
			if(result is IEnumerator routine && !mb.destroyed) StartCoroutine(mb, routine, null);
			return true;
		}

		internal static bool SendMessage(GameObject go, string name, object arg, bool hasArg)
		{
			bool received = false;
			foreach(MonoBehaviour mb in Behaviours(go)) received |= Message(mb, name, arg, hasArg);
			return received;
		}

		/// <summary>Sends a message to every behaviour of every active object.</summary>
		internal static void Broadcast(string name, object arg = null, bool hasArg = false)
		{
			foreach(GameObject go in SceneObjects())
				if(go.activeInHierarchy) SendMessage(go, name, arg, hasArg);
		}
		#endregion

		#region Life cycle
		internal static void Awaken(Component c)
		{
			if(!(c is MonoBehaviour mb) || mb.awoken) return;
			mb.awoken = true;
			Message(mb, "Awake");
			if(mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Message(mb, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach(MonoBehaviour mb in Behaviours(go))
			{
				if(active)
				{
					if(!mb.awoken) Awaken(mb);
					else if(mb.enabled) Message(mb, "OnEnable");
				}
				else
				{
					if(mb.awoken && mb.enabled) Message(mb, "OnDisable");
					StopCoroutines(mb, null);
				}
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb, bool enabled) { Message(mb, enabled ? "OnEnable" : "OnDisable"); }

		static void RunStarts()
		{
			foreach(GameObject go in SceneObjects())
			{
				if(!go.activeInHierarchy) continue;
				foreach(MonoBehaviour mb in Behaviours(go))
					if(mb.awoken && !mb.started && mb.enabled && go.activeInHierarchy)
					{
						mb.started = true;
						Message(mb, "Start");
					}
			}
		}

		static void RunUpdates(string name)
		{
			foreach(GameObject go in SceneObjects())
				foreach(MonoBehaviour mb in Behaviours(go))
					if(mb.started && mb.enabled && go.activeInHierarchy) Message(mb, name);
		}
		#endregion

		#region Destroy
		internal static void ScheduleDestroy(Object obj, float t)
		{
			obj.destroyAt = Time.time + t;
			if(!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if(obj.destroyed) return;
			pendingDestroy.Remove(obj);
			if(obj is GameObject go)
			{
				List<GameObject> all = Hierarchy(go);
				foreach(GameObject g in all)
				{
					bool wasActive = g.activeInHierarchy;
					foreach(MonoBehaviour mb in Behaviours(g))
					{
						if(wasActive && mb.awoken && mb.enabled) Message(mb, "OnDisable");
						if(mb.awoken) Message(mb, "OnDestroy");
					}
				}
				foreach(GameObject g in all)
				{
					foreach(Component c in g.components) Forget(c);
					g.destroyed = true;
				}
				Transform t = go.transform;
				if(t.m_Parent != null) t.m_Parent.children.Remove(t);
				objects.RemoveAll(g => g.destroyed);
			}
			else if(obj is Component c)
			{
				if(c is Transform) { Debug.LogError("Can't destroy Transform component."); return; }
				if(c is MonoBehaviour mb && mb.awoken)
				{
					if(mb.enabled && mb.gameObject.activeInHierarchy) Message(mb, "OnDisable");
					Message(mb, "OnDestroy");
				}
				Forget(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if(c is MonoBehaviour mb)
			{
				StopCoroutines(mb, null);
				CancelInvoke(mb, null);
			}
			Physics.Forget(c);
		}

		static void RunDestroys(bool all)
		{
			foreach(Object obj in pendingDestroy.Where(o => all || o.destroyAt <= Time.time).ToList()) DestroyNow(obj);
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = mb, methodName = name, root = routine };
			co.stack.Push(routine);
			Running r = new Running { co = co };
			routines.Add(r);
			Advance(r);
			return co;
		}

		static void Advance(Running r)
		{
			Coroutine co = r.co;
			while(!co.done)
			{
				if(co.owner.destroyed) { Finish(r); return; }
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch(Exception e) { Debug.LogException(e); Finish(r); return; }
				if(co.done) return;
				if(!more)
				{
					co.stack.Pop();
					if(co.stack.Count == 0) { Finish(r); return; }
					continue;
				}
				object yielded = top.Current;
				r.frame = Time.frameCount;
				switch(yielded)
				{
					case IEnumerator nested: co.stack.Push(nested); continue;
					case WaitForSeconds w: r.wait = Wait.Seconds; co.resumeAt = Time.time + w.seconds; return;
					case WaitForEndOfFrame _: r.wait = Wait.EndOfFrame; return;
					case WaitForFixedUpdate _: r.wait = Wait.Fixed; return;
					case Coroutine other: r.wait = Wait.Routine; co.waitingFor = other; return;
					default: r.wait = Wait.Frame; return;
				}
			}
		}

		static void Finish(Running r)
		{
			r.co.done = true;
			routines.Remove(r);
		}

		static void ResumeRoutines(Func<Running, bool> due)
		{
			foreach(Running r in routines.ToList())
				if(!r.co.done && routines.Contains(r) && due(r)) Advance(r);
		}

		internal static void StopCoroutines(MonoBehaviour mb, string name)
		{
			foreach(Running r in routines.Where(r => r.co.owner == mb && (name == null || r.co.methodName == name)).ToList()) Finish(r);
		}
		internal static void StopCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			foreach(Running r in routines.Where(r => r.co.owner == mb && r.co.root == routine).ToList()) Finish(r);
		}
		internal static void StopCoroutine(MonoBehaviour mb, Coroutine co)
		{
			foreach(Running r in routines.Where(r => r.co == co).ToList()) Finish(r);
		}
		#endregion

		#region Invoke
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { mb = mb, method = method, at = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.mb == mb && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour mb, string method) { return invokes.Any(i => i.mb == mb && (method == null || i.method == method)); }

		static void RunInvokes()
		{
			foreach(InvokeEntry e in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToList())
			{
				if(!invokes.Contains(e)) continue;
				if(e.repeat > 0f) e.at += e.repeat; else invokes.Remove(e);
				if(e.mb.destroyed) { invokes.Remove(e); continue; }
				Message(e.mb, e.method);
			}
		}
		#endregion

		#region Frame
		internal static void Step(float dt)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.realtimeSinceStartup += dt;
			// The frame's scaled delta is used whole, with no cap. In Unity, Time.maximumDeltaTime
			// limits a frame's delta and so limits how many fixed steps one frame runs. Here a
			// long step runs every fixed step it covers: for example, dt 1 with fixedDeltaTime
			// 0.02 runs 50 FixedUpdate rounds in one frame.
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Input.BeginFrame();

			RunStarts();
			fixedAccumulator += Time.deltaTime;
			float frameDelta = Time.deltaTime, frameTime = Time.time;
			while(Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				// Only deltaTime is swapped for the fixed steps. Time.time stays at this frame's
				// already advanced time for every step, whereas in Unity, Time.time read inside
				// FixedUpdate gives the fixed-step clock.
				Time.deltaTime = Time.fixedDeltaTime;
				Time.inFixedStep = true;
				RunUpdates("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				ResumeRoutines(r => r.wait == Wait.Fixed);
				Time.inFixedStep = false;
			}
			Time.deltaTime = frameDelta; Time.time = frameTime;

			RunStarts();
			RunUpdates("Update");
			RunInvokes();
			ResumeRoutines(r => (r.wait == Wait.Frame && r.frame < Time.frameCount)
				|| (r.wait == Wait.Seconds && r.co.resumeAt <= Time.time + 1e-6f)
				|| (r.wait == Wait.Routine && r.co.waitingFor.done));
			RunUpdates("LateUpdate");
			ResumeRoutines(r => r.wait == Wait.EndOfFrame);
			RunDestroys(false);

			if(pendingLevel != null) { string level = pendingLevel; pendingLevel = null; LoadLevelNow(level); }
			if(quitRequested) { quitRequested = false; Quit(); }
		}

		internal static void LoadLevelNow(string name)
		{
			if(!scenes.TryGetValue(name, out Action build)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the host's scenes"); return; }
			RunDestroys(true);
			foreach(GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
			Application.loadedLevelName = name;
			Application.loadedLevel = sceneOrder.IndexOf(name);
			Time.timeSinceLevelLoad = 0f;
			build();
			Broadcast("OnLevelWasLoaded", Application.loadedLevel, true);
		}

		internal static void Quit()
		{
			Broadcast("OnApplicationQuit");
			Application.hasQuit = true;
		}
		#endregion
	}
}
