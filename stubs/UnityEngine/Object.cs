// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
// Objects live in one scene; prefabs are blank placeholders built by Resources.Load (see Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Scene.Clone(original); }
		public static void Destroy(Object obj) { Scene.Destroy(obj); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Component> found = Scene.Live().SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToList();
			Object[] arr = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr[i] = found[i];
			return arr;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectsOfType(typeof(T)).FirstOrDefault(); }
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool isPrefab;
		bool active = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			isPrefab = prefab;
			components.Add(new Transform { gameObject = this, name = name });
			if (!prefab) Scene.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			active = value;
			if (value && activeInHierarchy) Scene.AwakeAll(this);
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type t) { return components.FirstOrDefault(c => t.IsInstanceOfType(c)); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return Scene.Hierarchy(this).SelectMany(g => g.components.OfType<T>()).ToArray(); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t) { return Scene.Add(this, t, false, 0); }

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
				Scene.Call(mb, methodName, value == null ? new object[0] : new object[] { value });
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string t) { return gameObject.tag == t; }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			// Unity also keeps the world scale when worldPositionStays is true; this stub restores
			// only position and rotation, leaving localScale as it was.
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
			if (p != null && gameObject.activeInHierarchy) Scene.AwakeAll(gameObject);
		}

		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}

		public void Translate(Vector3 v) { position += rotation * v; }

		/// <summary>
		/// Unity's Find also takes a slash-separated path to a deeper child; this stub only matches
		/// a direct child's exact name.
		/// </summary>
		public Transform Find(string n) { return children.FirstOrDefault(c => c.gameObject.name == n); }
		public Transform FindChild(string n) { return Find(n); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// In Unity enabled is a property whose change calls OnEnable or OnDisable; here it is a
		/// plain field and nothing is called.
		/// </summary>
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Scene.StartCoroutine(this, routine); }
	}

	public class YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal Coroutine waitFor;
		internal float resumeTime;
		internal int resumeFrame;
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
