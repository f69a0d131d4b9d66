// Stand-in for the Unity player: scenes built by registered builders, messages sent by name, the frame loop, and typed commands for input and screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Player
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> awoken = new List<MonoBehaviour>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static string pendingScene;
		internal static bool building, quit;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<(MonoBehaviour owner, IEnumerator routine, int frame)> routines = new List<(MonoBehaviour, IEnumerator, int)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int frameCount;
		public static TextWriter Out = Console.Out;
		public static bool Quit => quit;

		/// <summary>A fresh engine: no objects, time 0, PlayerPrefs from the given file or in memory.</summary>
		public static void Reset(string prefsFile = null)
		{
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear(); awoken.Clear(); toDestroy.Clear(); routines.Clear(); CanvasUpdateRegistry.queue.Clear();
			pendingScene = null; quit = false; Input.escape = false; Time.time = 0; frameCount = 0;
			PlayerPrefs.Open(prefsFile);
		}

		public static void Register(string scene, Action builder) => scenes[scene] = builder;

		/// <summary>Runs a scene builder: once it is done, every Awake, then every OnEnable, in creation order.</summary>
		public static void Build(Action builder)
		{
			int from = objects.Count;
			building = true;
			try { builder(); } finally { building = false; }
			Wake(objects.Skip(from).Where(go => go && go.activeInHierarchy && !go.IsPrefab).SelectMany(go => go.components).ToList());
		}

		/// <summary>Marks an object as a prefab: outside the scene, only its copies take part.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.prefab = true;
			return go;
		}

		internal static void Enable(GameObject go)
		{
			if (!go.IsPrefab) Wake(go.GetComponentsInChildren<Component>().Where(c => c.gameObject.activeInHierarchy).ToList());
		}

		internal static void Wake(List<Component> components)
		{
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().Where(mb => !mb.awake))
			{
				mb.awake = true;
				awoken.Add(mb);
				Send(mb, "Awake");
			}
			// Every Awake in the list runs before any OnEnable; Unity calls each script's OnEnable
			// right after its own Awake.
			foreach (Behaviour b in components.OfType<Behaviour>().Where(b => b.enabled)) Send(b, "OnEnable");
		}

		static void Send(Component target, string message)
		{
			if (!methods.TryGetValue((target.GetType(), message), out MethodInfo m))
			{
				for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(target.GetType(), message)] = m;
			}
			if (m == null) return;
			// A Start that returns IEnumerator is only called here, so its body never runs; Unity
			// runs such a Start as a coroutine.
			try { m.Invoke(target, null); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		static bool Live(MonoBehaviour mb) => mb && mb.isActiveAndEnabled;

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var entry = (owner, routine, frameCount);
			if (Step(entry)) routines.Add(entry);
		}

		static bool Step((MonoBehaviour owner, IEnumerator routine, int frame) entry)
		{
			try { return entry.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); return false; }
		}

		/// <summary>One frame: Starts, input, Updates, coroutines, LateUpdates, layout, destroys, then a scene load.</summary>
		public static void Frame(Action input = null)
		{
			frameCount++;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour mb in awoken.ToList().Where(mb => Live(mb) && !mb.started))
			{
				mb.started = true;
				Send(mb, "Start");
			}
			try { input?.Invoke(); }
			catch (Exception e) { Debug.LogError(e); }
			foreach (MonoBehaviour mb in awoken.ToList().Where(mb => Live(mb) && mb.started)) Send(mb, "Update");
			foreach (var entry in routines.ToList())
			{
				// Only a destroyed owner drops its routine; Unity also stops coroutines when the
				// owner's object is deactivated.
				if (!entry.owner) { routines.Remove(entry); continue; }
				// Any yielded value but a waiting CustomYieldInstruction resumes next frame: a
				// yielded IEnumerator or Coroutine is neither run nor waited for, as it would be
				// in Unity.
				if (entry.frame == frameCount || entry.routine.Current is CustomYieldInstruction wait && wait.keepWaiting) continue;
				routines.Remove(entry);
				if (Step(entry)) routines.Add((entry.owner, entry.routine, frameCount));
			}
			foreach (MonoBehaviour mb in awoken.ToList().Where(mb => Live(mb) && mb.started)) Send(mb, "LateUpdate");
			Layout();
			Input.escape = false;
			foreach (Object o in toDestroy.ToList()) DestroyNow(o);
			toDestroy.Clear();
			if (pendingScene == null) return;
			string scene = pendingScene;
			pendingScene = null;
			Load(scene);
		}

		/// <summary>Loads a scene now, as a frame's end does after Application.LoadLevel.</summary>
		public static void Load(string scene)
		{
			foreach (GameObject go in objects.Where(go => go.transform.parent == null && !go.keep && !go.prefab).ToList()) DestroyNow(go);
			objects.RemoveAll(go => go.IsPrefab);
			Build(scenes[scene]);
		}

		/// <summary>
		/// Removal sends no OnDisable or OnDestroy, messages Unity sends to destroyed scripts.
		/// </summary>
		static void DestroyNow(Object o)
		{
			if (o is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			var go = (GameObject)o;
			go.transform.parent?.children.Remove(go.transform);
			go.rt.parent0 = null;
			foreach (Transform t in go.GetComponentsInChildren<Transform>())
			{
				t.gameObject.destroyed = true;
				objects.Remove(t.gameObject);
			}
			awoken.RemoveAll(mb => !mb);
		}

		/// <summary>The layout pass: groups arrange their active children, innermost first; then queued PostLayout rebuilds.</summary>
		internal static void Layout()
		{
			if (CanvasUpdateRegistry.rebuilding) return;
			CanvasUpdateRegistry.rebuilding = true;
			try
			{
				foreach (GameObject root in Roots()) Arrange(root.transform);
				var queue = CanvasUpdateRegistry.queue.ToList();
				CanvasUpdateRegistry.queue.Clear();
				foreach (ICanvasElement element in queue.Where(e => !e.IsDestroyed())) element.Rebuild(CanvasUpdate.PostLayout);
			}
			finally { CanvasUpdateRegistry.rebuilding = false; }
		}

		static IEnumerable<GameObject> Roots() => objects.Where(go => go.transform.parent == null && go.active && !go.prefab).ToList();

		static void Arrange(Transform t)
		{
			var kids = t.children.Where(c => c.gameObject.active).ToList();
			foreach (Transform kid in kids) Arrange(kid);
			foreach (LayoutGroup group in t.gameObject.components.OfType<LayoutGroup>().Where(g => g.enabled))
				group.Arrange(kids.Cast<RectTransform>().ToList());
		}

		/// <summary>Reads commands until the input ends or the game quits; a frame runs after each.</summary>
		public static void Run(TextReader input)
		{
			string line;
			while (!quit && (line = input.ReadLine()) != null) Command(line);
		}

		public static void Command(string line)
		{
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return;
			string arg = words.Length > 1 ? words[1] : null;
			switch (words[0])
			{
				case "show":
					foreach (GameObject go in arg == null ? Roots() : Find(arg).Take(1)) Show(go, "");
					Frame();
					break;
				case "click":
					Button button = Find(arg).Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b && b.enabled && b.interactable);
					if (button == null) Out.WriteLine("No button " + arg);
					Frame(() => button?.onClick.Invoke());
					break;
				case "drag":
					float[] p = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(float.Parse).ToArray();
					Drag(new Vector2(p[0], p[1]), new Vector2(p[2], p[3]));
					break;
				case "key":
					Input.escape = arg == "Escape";
					Frame();
					break;
				case "wait":
					for (int i = (int)Math.Round(float.Parse(arg) * 60); i > 0 && !quit; i--) Frame();
					break;
				default:
					Out.WriteLine("Commands: show [NAME], click NAME, drag X1 Y1 X2 Y2, key Escape, wait SECONDS");
					break;
			}
		}

		static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

		/// <summary>Active scene objects in drawing order (parents before children, later siblings on top).</summary>
		static IEnumerable<GameObject> Drawn(GameObject go)
		{
			if (!go.active) yield break;
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
				foreach (GameObject d in Drawn(child.gameObject)) yield return d;
		}

		static IEnumerable<GameObject> Find(string name) =>
			Roots().SelectMany(Drawn).Where(go => go.name == name || Path(go.transform).EndsWith("/" + name));

		static void Show(GameObject go, string indent)
		{
			Rect r = go.transform.WorldRect();
			string line = indent + go.name + " @" + Math.Round(r.center.x) + "," + Math.Round(r.center.y);
			Text text = go.GetComponent<Text>();
			Graphic graphic = go.GetComponent<Graphic>();
			Button button = go.GetComponent<Button>();
			if (text && text.text != "") line += " \"" + text.text + "\"";
			if (button && !button.interactable) line += " [off]";
			if (graphic && !graphic.enabled) line += " [hidden]";
			Out.WriteLine(line);
			foreach (Transform child in go.transform.children.Where(c => c.gameObject.active)) Show(child.gameObject, indent + "  ");
		}

		/// <summary>Moves the pointer in steps of at most 10 pixels, a frame a step, sending the drag messages.</summary>
		static void Drag(Vector2 from, Vector2 to)
		{
			GameObject hit = Roots().SelectMany(Drawn).LastOrDefault(go => go.GetComponent<Graphic>() is Graphic g && g.enabled && g.raycastTarget && go.transform.WorldRect().Contains(from));
			int steps = Math.Max(1, (int)Math.Ceiling((to - from).magnitude / 10));
			var data = new PointerEventData { position = from };
			for (int i = 1; i <= steps; i++)
			{
				int step = i;
				Frame(() =>
				{
					if (step == 1) Handler<IBeginDragHandler>(hit)?.OnBeginDrag(data);
					data.position = from + (to - from) * ((float)step / steps);
					Handler<IDragHandler>(hit)?.OnDrag(data);
					if (step == steps) Handler<IEndDragHandler>(hit)?.OnEndDrag(data);
				});
			}
		}

		static T Handler<T>(GameObject go) where T : class
		{
			for (Transform t = go?.transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent<T>() is T handler && (!(handler is Behaviour b) || b.isActiveAndEnabled)) return handler;
			return null;
		}
	}
}
