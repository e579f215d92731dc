// Stand-in for the Unity engine's player loop: the live scene, MonoBehaviour messages called by reflection,
// coroutines, deferred Destroy and level loading. UnityHost is the stand-in-only door for the host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class UnityHost
	{
		public static void RegisterScene(int level, Action builder) { Scene.builders[level] = builder; }

		public static void Step(float dt = 1f / 60f)
		{
			Time.frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += dt;
			Scene.inFrame = true;
			try
			{
				List<MonoBehaviour> behaviours = Scene.Behaviours();
				foreach (MonoBehaviour mb in behaviours)
					if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed)
					{
						mb.started = true;
						Scene.Call(mb, "Start");
					}
				foreach (MonoBehaviour mb in behaviours)
					if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
						Scene.Call(mb, "Update");
				Scene.RunCoroutines();
				foreach (MonoBehaviour mb in behaviours)
					if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
						Scene.Call(mb, "LateUpdate");
			}
			finally
			{
				Scene.inFrame = false;
				Input.keysDown.Clear();
				Input.mouseButtonDown = false;
			}
			Scene.FlushDestroy();
			if (Scene.pendingLevel >= 0)
			{
				int level = Scene.pendingLevel;
				Scene.pendingLevel = -1;
				Scene.Load(level);
			}
		}

		public static void Broadcast(string methodName, object value)
		{
			foreach (GameObject g in Scene.objects.ToList())
				if (!g.destroyed) g.SendMessage(methodName, value);
		}

		public static void Reset()
		{
			Scene.Clear();
			Scene.pendingLevel = -1;
			Time.time = 0;
			Time.timeScale = 1;
			Input.Reset();
			PlayerPrefs.DeleteAll();
		}
	}

	internal static class Scene
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static Dictionary<int, Action> builders = new Dictionary<int, Action>();
		internal static bool inFrame;
		internal static int pendingLevel = -1;
		static int building;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static IEnumerable<GameObject> Live() { return objects.Where(g => g.activeInHierarchy); }

		internal static IEnumerable<GameObject> Hierarchy(GameObject g)
		{
			yield return g;
			foreach (Transform c in g.transform.children.ToList())
				foreach (GameObject d in Hierarchy(c.gameObject))
					yield return d;
		}

		internal static List<MonoBehaviour> Behaviours()
		{
			return objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(mb => mb.awoken).ToList();
		}

		internal static void Call(MonoBehaviour mb, string name, params object[] args)
		{
			string key = mb.GetType().FullName + "." + name + "/" + args.Length;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = mb.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			if (m == null) return;
			object result;
			try { result = m.Invoke(mb, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
		}

		internal static void AwakeAll(GameObject root)
		{
			if (building > 0 || root.isPrefab) return;
			foreach (GameObject g in Hierarchy(root).Where(g => g.activeInHierarchy).ToList())
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
					if (!mb.awoken)
					{
						mb.awoken = true;
						Call(mb, "Awake");
					}
		}

		internal static Component Add(GameObject g, Type t, bool fill, int depth)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { r.m_Type0, r.m_Type1 })
					if (req != null && g.GetComponent(req) == null) Add(g, req, fill, depth);
			if (t == typeof(Transform)) return g.transform;
			Component c = (Component)Activator.CreateInstance(t);
			c.gameObject = g;
			c.name = g.name;
			g.components.Add(c);
			if (fill && c is MonoBehaviour) Fill(c, depth);
			if (!g.isPrefab && g.activeInHierarchy) AwakeAll(g);
			return c;
		}

		/// <summary>
		/// Fills each unassigned serialized Object field with a newly made object, and each null
		/// Object array with three of them, nesting no deeper than 6. Unity does nothing like this:
		/// it leaves unassigned references null and serialized arrays empty.
		/// </summary>
		static void Fill(Component c, int depth)
		{
			if (depth > 6) return;
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
					Type ft = f.FieldType;
					if (typeof(Object).IsAssignableFrom(ft) && (Object)f.GetValue(c) == null)
						f.SetValue(c, Make(ft, f.Name, c.gameObject, depth));
					else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()) && f.GetValue(c) == null)
					{
						Array arr = Array.CreateInstance(ft.GetElementType(), 3);
						for (int i = 0; i < 3; i++) arr.SetValue(Make(ft.GetElementType(), f.Name + i, c.gameObject, depth), i);
						f.SetValue(c, arr);
					}
				}
		}

		static Object Make(Type t, string name, GameObject parent, int depth)
		{
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				GameObject child = new GameObject(name, parent.isPrefab);
				child.transform.SetParent(parent.transform, false);
				return t == typeof(GameObject) ? (Object)child : Add(child, t, true, depth + 1);
			}
			if (t.IsAbstract) return null;
			Object asset = (Object)Activator.CreateInstance(t);
			asset.name = name;
			return asset;
		}

		internal static Component Build(Type t, string name, bool live)
		{
			building++;
			GameObject g;
			Component c;
			try
			{
				g = new GameObject(name, !live);
				c = Add(g, t, true, 0);
			}
			finally { building--; }
			AwakeAll(g);
			return c;
		}

		/// <summary>
		/// Unlike Unity's Instantiate, which copies the original's field values and children, this
		/// builds a fresh object of the original's type with newly filled fields, taking only the
		/// name from the original.
		/// </summary>
		internal static Object Clone(Object original)
		{
			return Build(original.GetType(), original.name + "(Clone)", true);
		}

		internal static void Destroy(Object o)
		{
			if (ReferenceEquals(o, null)) return;
			if (inFrame) toDestroy.Add(o);
			else DestroyNow(o);
		}

		internal static void FlushDestroy()
		{
			while (toDestroy.Count > 0)
			{
				Object o = toDestroy[0];
				toDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null)
			{
				foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component k in g.components.ToList()) DestroyComponent(k);
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				objects.Remove(g);
			}
			else if (c != null)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		/// <summary>
		/// Only OnDestroy is sent here, while Unity first sends OnDisable to an enabled behaviour;
		/// this stub never sends OnEnable or OnDisable.
		/// </summary>
		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken) Call(mb, "OnDestroy");
			c.destroyed = true;
		}

		internal static void Clear()
		{
			foreach (GameObject g in objects.ToList())
				if (g.transform.parent == null) DestroyNow(g);
			objects.Clear();
			coroutines.Clear();
			toDestroy.Clear();
		}

		internal static void Load(int level)
		{
			if (inFrame)
			{
				pendingLevel = level;
				return;
			}
			Clear();
			Application.loadedLevel = level;
			builders[level]();
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			Advance(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			if (!c.routine.MoveNext())
			{
				c.done = true;
				return;
			}
			object y = c.routine.Current;
			c.waitFor = null;
			c.resumeTime = 0;
			// Any yielded value other than a coroutine, an enumerator or WaitForSeconds waits one
			// frame. So WaitForEndOfFrame resumes in the next frame's coroutine pass, unlike
			// Unity, where it resumes at the end of the current frame.
			c.resumeFrame = Time.frameCount + 1;
			if (y is Coroutine) c.waitFor = (Coroutine)y;
			else if (y is IEnumerator) c.waitFor = StartCoroutine(c.owner, (IEnumerator)y);
			else if (y is WaitForSeconds) c.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
		}

		internal static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || c.owner.destroyed)
				{
					c.done = true;
					continue;
				}
				if (c.waitFor != null ? !c.waitFor.done : (Time.frameCount < c.resumeFrame || Time.time < c.resumeTime)) continue;
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
