// Stand-in for Unity's object model: Object, GameObject, components, transforms in screen pixels, and the engine services the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;
		public virtual string name { get => objectName; set => objectName = value; }
		internal virtual bool Dead => destroyed;

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.Dead;
		public static bool operator ==(Object a, Object b) => (!a || !b) ? (!a && !b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && !this;
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		/// <summary>
		/// Gives only the name; Unity's Object.ToString also appends the type name in parentheses.
		/// </summary>
		public override string ToString() => name;

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		/// <summary>Copies the whole hierarchy; references into the original point into the copy.</summary>
		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (Object o in map.Values)
			{
				if (o is Component c) Remap(c, map);
			}
			if (!Player.building && copy.activeInHierarchy) Player.Enable(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, false) { active = source.active };
			map[source] = go;
			foreach (Component c in source.components)
			{
				// MemberwiseClone plus Remap leaves lists and arrays shared by the original and
				// the copy, while Unity's Instantiate gives the copy its own serialized lists and
				// arrays.
				var n = (Component)c.MemberwiseClone();
				n.go = go;
				if (n is MonoBehaviour mb) mb.awake = mb.started = false;
				go.components.Add(n);
				map[c] = n;
			}
			go.rt = (RectTransform)map[source.rt];
			go.rt.parent0 = parent;
			go.rt.children = new List<Transform>();
			parent?.children.Add(go.rt);
			foreach (Transform child in source.rt.children) CloneTree(child.gameObject, go.rt, map);
			return go;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
					else if (v is UnityEventBase e) f.SetValue(c, e.Copy());
					else if (v is RectOffset r) f.SetValue(c, new RectOffset(r.left, r.right, r.top, r.bottom));
				}
			}
		}

		public static void Destroy(Object obj)
		{
			if (obj) Player.toDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Player.objects.ToList())
			{
				if (go && !go.IsPrefab && go.activeInHierarchy && go.GetComponent<T>() is T found) return found;
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal RectTransform rt;
		internal bool active = true, prefab, keep;

		public GameObject(string name = "GameObject") : this(name, true) {}

		internal GameObject(string name, bool withTransform)
		{
			this.name = name;
			if (withTransform)
			{
				// Every GameObject here carries a RectTransform, where a new GameObject in Unity
				// has a plain Transform.
				rt = new RectTransform { go = this };
				components.Add(rt);
			}
			Player.objects.Add(this);
		}

		public Transform transform => rt;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (rt.parent == null || rt.parent.gameObject.activeInHierarchy);
		internal bool IsPrefab => transform.root.gameObject.prefab;

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			// Only turning an object on sends messages: deactivation sends no OnDisable, which
			// Unity would send.
			if (!was && activeInHierarchy && !Player.building) Player.Enable(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (!Player.building && activeInHierarchy && !IsPrefab) Player.Wake(new List<Component> { c });
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		/// <summary>
		/// Collects from inactive children too; Unity's parameterless GetComponentsInChildren and
		/// GetComponentInChildren skip inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>(components.OfType<T>());
			foreach (Transform child in rt.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		internal override bool Dead => destroyed || go.destroyed;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain flag here: setting it sends no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled { get; set; } = true;
		public bool isActiveAndEnabled => enabled && go.activeInHierarchy;
	}

	public class Coroutine {}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Player.StartCoroutine(this, routine);
			return new Coroutine();
		}
		public static void print(object message) => Debug.Log(message);
	}

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	/// <summary>Every GameObject has one: positions are in screen pixels (an overlay canvas), y upwards.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parent0;
		internal List<Transform> children = new List<Transform>();
		internal Vector2 anchorMin0 = new Vector2(0.5f, 0.5f), anchorMax0 = new Vector2(0.5f, 0.5f), pivot0 = new Vector2(0.5f, 0.5f);
		internal Vector2 anchored, size0 = new Vector2(100, 100);
		/// <summary>
		/// localScale and localEulerAngles are only stored: no position or rect here uses them,
		/// where Unity applies both.
		/// </summary>
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles = Vector3.zero;

		public Transform parent => parent0;
		public Transform root => parent0 == null ? this : parent0.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			parent0?.children.Remove(this);
			parent0 = p;
			p?.children.Add(this);
			if (worldPositionStays) position = pos;
		}

		public void SetSiblingIndex(int index)
		{
			if (parent0 == null) return;
			parent0.children.Remove(this);
			parent0.children.Insert(Math.Min(index, parent0.children.Count), this);
		}

		internal Rect ParentRect() => parent0 != null ? parent0.WorldRect() : new Rect(0, 0, Screen.width, Screen.height);

		void Frame(out Vector2 pivotAt, out Vector2 size)
		{
			Rect p = ParentRect();
			Vector2 aMin = p.min + p.size * anchorMin0, aMax = p.min + p.size * anchorMax0;
			size = aMax - aMin + size0;
			pivotAt = aMin + (aMax - aMin) * pivot0 + anchored;
		}

		internal Rect WorldRect()
		{
			Frame(out Vector2 at, out Vector2 size);
			return new Rect(at - size * pivot0, size);
		}

		public Vector3 position
		{
			get { Frame(out Vector2 at, out _); return at; }
			set { anchored += (Vector2)value - (Vector2)position; }
		}

		public Matrix4x4 worldToLocalMatrix => new Matrix4x4 { offset = Vector3.zero - position };
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public Vector2 anchorMin { get => anchorMin0; set => anchorMin0 = value; }
		public Vector2 anchorMax { get => anchorMax0; set => anchorMax0 = value; }
		public Vector2 pivot { get => pivot0; set => pivot0 = value; }
		public Vector2 anchoredPosition { get => anchored; set => anchored = value; }
		public Vector2 sizeDelta { get => size0; set => size0 = value; }
		public Rect rect { get { Rect w = WorldRect(); return new Rect(w.size * pivot0 * -1, w.size); } }

		public void GetWorldCorners(Vector3[] corners)
		{
			Rect w = WorldRect();
			corners[0] = w.min;
			corners[1] = new Vector2(w.x, w.y + w.height);
			corners[2] = w.max;
			corners[3] = new Vector2(w.x + w.width, w.y);
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Rect p = ParentRect();
			if (axis == Axis.Horizontal) size0.x = size - p.width * (anchorMax0.x - anchorMin0.x);
			else size0.y = size - p.height * (anchorMax0.y - anchorMin0.y);
		}
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() {}
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal => left + right;
		public int vertical => top + bottom;
	}

	public class Camera : Behaviour {}

	public class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases() => Player.Layout();
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = screenPoint - (Vector2)rect.position;
			return true;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, writable values; Unity's Screen reports the actual window size.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// Always one sixtieth of a second, however much real time passes; Unity measures the last
		/// frame.
		/// </summary>
		public static float deltaTime => 1f / 60f;
	}

	public static class Input
	{
		internal static bool escape;
		public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && escape;
	}

	public static class Debug
	{
		public static void Log(object message) => Player.Out.WriteLine(message);
		public static void LogError(object message) => Player.Out.WriteLine("Error: " + message);
	}

	public static class Application
	{
		public static void LoadLevel(string name) => Player.pendingScene = name;
		public static void Quit() => Player.quit = true;
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			// Only .txt files beside the program load, as TextAsset, so any other T gives null;
			// Unity loads any asset type.
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } as T : null;
		}
	}

	/// <summary>Kept in the file the player is given, so progress outlasts a restart; in memory without one.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values = new Dictionary<string, int>();
		static string file;

		internal static void Open(string path)
		{
			file = path;
			values = new Dictionary<string, int>();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				int tab = line.LastIndexOf('\t');
				if (tab > 0) values[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1));
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			// Every SetInt rewrites the file at once; Unity writes PlayerPrefs to disk on Save or
			// when the application quits.
			if (file != null) File.WriteAllLines(file, values.Select(kv => kv.Key + "\t" + kv.Value));
		}
	}
}
