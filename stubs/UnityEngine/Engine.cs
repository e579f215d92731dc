// Stand-in for the Unity engine's static services: Time, Input, PlayerPrefs (in memory), Resources (blank placeholder
// prefabs), Application, Screen, SystemInfo, physics queries (no colliders: nothing is hit), layers, attributes,
// WWW and the Android Java bridge (an Android device with no apps installed unless the host lists some; off Android it throws).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1;
	}

	public enum KeyCode { None, A, Escape, LeftArrow, RightArrow, UpArrow, DownArrow }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static bool multiTouchEnabled;
		public static Vector3 acceleration;
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool mouseButtonDown;

		public static int touchCount { get { return touches.Length; } }
		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key) || keysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }

		internal static void Reset()
		{
			acceleration = Vector3.zero;
			touches = new Touch[0];
			keysHeld.Clear();
			keysDown.Clear();
			mouseButtonDown = false;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static string GetString(string key, string defaultValue = "") { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteAll() { prefs.Clear(); }
		/// <summary>
		/// Unity writes the prefs to disk here; this stub keeps them only in memory, so Save does
		/// nothing.
		/// </summary>
		public static void Save() { }
	}

	public static class Resources
	{
		/// <summary>
		/// Unity returns null when no asset exists at the path; this stub never does, building a
		/// placeholder through Scene.Build for components and a fresh instance named after the path
		/// otherwise.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(Component).IsAssignableFrom(typeof(T))) return (T)(Object)Scene.Build(typeof(T), path, false);
			T asset = (T)Activator.CreateInstance(typeof(T));
			asset.name = path;
			return asset;
		}
	}

	public enum RuntimePlatform { Android, IPhonePlayer }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static List<string> openedURLs = new List<string>();

		public static void LoadLevel(int index) { Scene.Load(index); }
		public static void OpenURL(string url) { openedURLs.Add(url); }
	}

	public static class Screen
	{
		public static int width = 1334;
		public static int height = 750;
		public static int sleepTimeout;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "UnityEngine stand-in"; } }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public static class Physics
	{
		public static bool queriesHitTriggers = true;
	}

	public struct RaycastHit2D
	{
		public Transform transform;
	}

	public static class Physics2D
	{
		public static bool queriesHitTriggers = true;
		/// <summary>
		/// Unity reports the collider at the point; here the hit's transform is always null, so a
		/// tap never selects anything.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
	}

	public static class LayerMask
	{
		static List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName)
		{
			// Unity returns -1 for a name with no layer; this stub appends the name and returns
			// its new index.
			if (!layers.Contains(layerName)) layers.Add(layerName);
			return layers.IndexOf(layerName);
		}
	}

	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	public class WWW
	{
		public string text;
		public string error;
	}

	public class AndroidJavaObject : IDisposable
	{
		public static List<string> installedPackages = new List<string>();
		object value;

		public AndroidJavaObject(string className, params object[] args)
		{
			if (Application.platform != RuntimePlatform.Android) throw new Exception("AndroidJavaObject is only supported on Android");
			value = className;
		}
		static AndroidJavaObject Wrap(object value) { return new AndroidJavaObject(string.Empty) { value = value }; }

		public T Call<T>(string methodName, params object[] args)
		{
			// Only these four Java method names give a value; any other returns default(T), where
			// Unity would invoke the named Java method.
			switch (methodName)
			{
				case "getPackageManager": return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
				case "getInstalledPackages": return (T)(object)Wrap(installedPackages.ToList());
				case "size": return (T)(object)((List<string>)value).Count;
				case "get": return (T)(object)Wrap(((List<string>)value)[(int)args[0]]);
			}
			return default(T);
		}

		public T Get<T>(string fieldName) { return fieldName == "packageName" ? (T)value : default(T); }
		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject("android.app.Activity"); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
