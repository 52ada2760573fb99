// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Transform, MonoBehaviour and the plain components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name = string.Empty;
		internal bool destroyed, dying;

		public string name {
			get { Component c = this as Component; return (object)c != null ? c.gameObject.m_name : m_name; }
			set { Component c = this as Component; if ((object)c != null) c.gameObject.m_name = value; else m_name = value; }
		}

		// Unity's fake null: a destroyed object compares equal to null and is false as a bool.
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null) return (object)b == null || b.destroyed;
			if ((object)b == null) return a.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		/// <summary>
		/// Reference equality only, so a destroyed object's Equals(null) is false here, while
		/// Unity's Equals follows the same fake-null rule as ==.
		/// </summary>
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		// Takes effect at the end of the frame (or t seconds later).
		public static void Destroy(Object obj, float t = 0f)
		{
			if ((object)obj == null) return;
			if (t <= 0f) obj.dying = true;
			Player.doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj) { Player.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.persistent = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Component c in Player.components)
				if (type.IsInstanceOfType(c) && !c.destroyed && c.gameObject.activeInHierarchy) return c;
			return null;
		}

		// Copies the hierarchy with its components; references inside it point at the copies. Awake runs once all is copied.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null) {
				Object o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			Player.loading++;
			try {
				GameObject copy = Clone(src, null, map);
				foreach (KeyValuePair<Object, Object> p in map)
					if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
				copy.name = src.name + "(Clone)";
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			finally { Player.EndLoad(); }
			return map[original];
		}

		static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.m_active = src.m_active;
			Transform t = go.transform, s = src.transform;
			t.Link(parent);
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
			map[src] = go;
			map[s] = t;
			foreach (Component c in src.components)
				if (!(c is Transform)) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in s.children) Clone(child.gameObject, t, map);
			return go;
		}

		// Copies what Unity would serialize: public fields of plain values, object references and arrays/lists of them.
		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					object v = f.GetValue(src);
					Array a = v as Array;
					IList l = v as IList;
					if (v is Object) v = Remap((Object)v, map);
					else if (a != null) {
						a = (Array)a.Clone();
						for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
						v = a;
					}
					else if (l != null) {
						IList n = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in l) n.Add(Remap(e, map));
						v = n;
					}
					else if (v != null && !(v is string) && !v.GetType().IsValueType) continue;
					f.SetValue(dst, v);
				}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object, r;
			return (object)o != null && map.TryGetValue(o, out r) ? r : v;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool m_active = true, isAsset, persistent;
		readonly Transform m_transform;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			isAsset = Player.assetDepth > 0;
			if (!isAsset) Player.objects.Add(this);
			m_transform = (Transform)Attach(new Transform());
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			m_active = value;
			// Only switching on is reported; switching off calls no OnDisable on the object's
			// scripts, unlike Unity.
			if (value) Player.Activated(this);
		}

		internal Component Attach(Component c)
		{
			c.m_gameObject = this;
			components.Add(c);
			if (!isAsset) {
				Player.components.Add(c);
				if (c is MonoBehaviour) Player.Awaken((MonoBehaviour)c);
			}
			return c;
		}

		public Component AddComponent(Type componentType) { return Attach((Component)Activator.CreateInstance(componentType, true)); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public T[] GetComponents<T>() { List<T> l = new List<T>(); Collect(l, false, true); return l.ToArray(); }
		public Component[] GetComponents(Type type) { return components.FindAll(type.IsInstanceOfType).ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { List<T> l = new List<T>(); Collect(l, includeInactive, false); return l.ToArray(); }

		void Collect<T>(List<T> l, bool inactive, bool self)
		{
			if (!self && !inactive && !activeInHierarchy) return;
			foreach (Component c in components)
				if (c is T) l.Add((T)(object)c);
			if (!self)
				foreach (Transform t in m_transform.children) t.gameObject.Collect(l, inactive, false);
		}

		// Calls the named method on every script of this object that has one.
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Player.Call((MonoBehaviour)c, methodName, value);
		}

		// Active objects only, by name or by a path of names ("a/b"; a leading '/' means a root).
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (GameObject go in Player.objects) {
				if (go.destroyed || go.dying || !go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = parts.Length - 1;
				for (; i >= 0 && t != null && t.name == parts[i]; i--) t = t.parent;
				if (i < 0 || (i == 0 && parts[0].Length == 0 && t == null)) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Transform : Component
	{
		Vector3 lpos, lscale = new Vector3(1f, 1f, 1f);
		Quaternion lrot = Quaternion.identity;
		Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }

		public Vector3 position {
			get { return m_parent == null ? lpos : m_parent.TransformPoint(lpos); }
			set { lpos = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return m_parent == null ? lrot : m_parent.rotation * lrot; }
			set { lrot = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		internal Vector3 lossyScale { get { return m_parent == null ? lscale : Vector3.Scale(m_parent.lossyScale, lscale); } }

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			p = lrot * Vector3.Scale(lscale, p) + lpos;
			return m_parent == null ? p : m_parent.TransformPoint(p);
		}

		Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_parent != null) p = m_parent.InverseTransformPoint(p);
			return Vector3.Scale(Quaternion.Inverse(lrot) * (p - lpos), Invert(lscale));
		}

		static Vector3 Invert(Vector3 s) { return new Vector3(s.x == 0f ? 0f : 1f / s.x, s.y == 0f ? 0f : 1f / s.y, s.z == 0f ? 0f : 1f / s.z); }

		// Keeps the world position, rotation and scale, as Unity does.
		public Transform parent {
			get { return m_parent; }
			set {
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				Link(value);
				position = p;
				rotation = r;
				lscale = value == null ? s : Vector3.Scale(s, Invert(value.lossyScale));
				if (gameObject.activeInHierarchy) Player.Activated(gameObject);
			}
		}

		internal void Link(Transform value)
		{
			if (m_parent != null) m_parent.children.Remove(this);
			m_parent = value;
			if (value != null) value.children.Add(this);
		}

		public Transform root { get { return m_parent == null ? this : m_parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// A direct child by name, or a path of names ("a/b"); inactive children too.
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void LookAt(Vector3 worldPosition) { forward = worldPosition - position; }
		public void Rotate(Vector3 eulerAngles) { lrot = lrot * Quaternion.Euler(eulerAngles); }
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Player.invokes.Add(new Player.Invocation { owner = this, name = methodName, at = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			foreach (Player.Invocation i in Player.invokes)
				if (ReferenceEquals(i.owner, this) && i.name == methodName) i.done = true;
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartRoutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return Player.StartRoutine(this, Player.Call(this, methodName, value) as IEnumerator, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Player.routines)
				if (ReferenceEquals(c.owner, this) && c.name == methodName) c.done = true;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal float waitUntil;
		internal int readyFrame;
		internal bool endOfFrame, done;
	}

	// Rendering, particles, animation and sound only keep their state: nothing is drawn or heard.
	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;

		// Each renderer gets its own material on first use, as in Unity.
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
	}

	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }
	public class ParticleSystem : Component { }

	public class Animation : Component
	{
		/// <summary>
		/// Always true, even for a name with no clip; Unity's Play returns false when the animation
		/// cannot be played.
		/// </summary>
		public bool Play(string animation) { return true; }
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;

		public void Play() { }
		public void Stop() { }
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Always zero here, where Unity gives the clip's length in seconds, so any wait timed by
		/// it ends at once.
		/// </summary>
		public float length { get { return 0f; } }
	}

	public class Material : Object
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
		public Texture mainTexture;
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		/// <summary>
		/// The size is dropped; a Unity Texture2D keeps it and reports it through width and height,
		/// which this class lacks.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class TextAsset : Object
	{
		readonly string m_text;

		internal TextAsset(string text) { m_text = text; }

		public string text { get { return m_text; } }
	}
}
