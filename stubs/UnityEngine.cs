// Stand-in for the Unity engine (UnityEngine): objects, components, their lifecycle, coroutines and
// scene loading, run by a frame loop that the host (example, tests) drives. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o == null ? destroyed : ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		internal Object Copy() { return (Object)MemberwiseClone(); }

		public static void Destroy(Object o) { Engine.destroyQueue.Add(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			var go = o is Component ? ((Component)o).gameObject : (GameObject)o;
			go.transform.root.gameObject.keep = true;
		}
		/// <summary>
		/// Takes only a GameObject and keeps its name. Unity also accepts a component and returns
		/// the copy's matching one, and it names the copy with "(Clone)" added.
		/// </summary>
		public static Object Instantiate(Object original) { return Engine.Instantiate((GameObject)original); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.Live.SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, keep, asset;

		/// <summary>
		/// Always gives a new object a RectTransform; Unity's new GameObject gets a plain
		/// Transform.
		/// </summary>
		public GameObject(string name) : this(name, new RectTransform()) { }

		internal GameObject(string name, Transform t)
		{
			this.name = name;
			t.gameObject = this;
			components.Add(t);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SetActive(bool value)
		{
			if (active != value)
				Engine.ChangeActive(this, () => active = value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			Engine.FillSerialized(c);
			c.gameObject = this;
			components.Add(c);
			if (!Engine.building && activeInHierarchy)
				Engine.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type t) { return components.FirstOrDefault(t.IsInstanceOfType); }

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent) {
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return Engine.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		public static GameObject Find(string name) { return Engine.Live.FirstOrDefault(g => g.name == name); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Animation animation { get { return gameObject.animation; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return gameObject.GetComponent(t); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: setting it calls no OnEnable or OnDisable, and Update keeps running
		/// because Engine goes by enabledNow; Unity stops sending messages to a disabled script.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enabledNow, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localPosition;
		public Quaternion localRotation;

		public Transform parent { get { return parentTransform; } }
		public Transform root { get { return parent == null ? this : parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Matches only direct children, by exact name; Unity's Transform.Find also follows a path
		/// such as "a/b".
		/// </summary>
		public Transform FindChild(string n) { return children.FirstOrDefault(c => c.name == n); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		/// <summary>
		/// Only relinks the hierarchy, so localPosition, localRotation and localScale stay as they
		/// were. Unity's SetParent by default keeps the world position and changes the local
		/// values.
		/// </summary>
		public void SetParent(Transform p)
		{
			Engine.ChangeActive(gameObject, () => {
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = p;
				if (p != null) p.children.Add(this);
			});
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object wait;
		internal int since, resumeFrame;
		internal double until;
	}

	/// <summary>
	/// The host's side of the engine: builds scenes through SceneBuilder, steps frames of 1/60 s,
	/// passes on clicks and quits. Not part of Unity's API.
	/// </summary>
	public static class Engine
	{
		public const float FrameTime = 1f / 60;
		public static Action<string> SceneBuilder;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<string, System.Reflection.MethodInfo> methods = new Dictionary<string, System.Reflection.MethodInfo>();
		internal static bool building;
		internal static string pendingLevel;
		static int frame;
		static double now;
		static bool endOfFrame;

		/// <summary>The objects of the loaded scenes that are active in the hierarchy.</summary>
		public static IEnumerable<GameObject> Live { get { return objects.Where(g => g.activeInHierarchy).ToList(); } }

		/// <summary>Marks a built object as a prefab: it stays out of the scene, Instantiate copies it.</summary>
		public static void Prefab(GameObject go) { foreach (var g in Tree(go)) g.asset = true; }

		public static void LoadScene(string name)
		{
			int first = objects.Count;
			building = true;
			try { SceneBuilder(name); } finally { building = false; }
			foreach (var go in objects.Skip(first).ToList())
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToList()) Wake(c);
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Step();
		}

		public static void Step()
		{
			frame++;
			now += FrameTime;
			Time.deltaTime = FrameTime;
			Input.BeginFrame();
			Http.Poll();
			var live = Live.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (var b in live)
				if (!b.started && b.enabledNow) { b.started = true; Call(b, "Start"); }
			Each(live, "Update");
			RunCoroutines();
			Each(live, "LateUpdate");
			GUILayout.BeginFrame();
			Each(live, "OnGUI");
			GUILayout.EndFrame();
			endOfFrame = true;
			RunCoroutines();
			endOfFrame = false;
			foreach (var o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				foreach (var go in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(go);
				LoadScene(level);
			}
		}

		public static void Quit()
		{
			foreach (var b in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList())
				Call(b, "OnApplicationQuit");
		}

		/// <summary>Clicks an object as Unity's event system would: its IPointerClickHandlers.</summary>
		public static bool Click(GameObject go)
		{
			// Only this object's own handlers run, and blocksRaycasts is not read; Unity's event
			// system passes a click up to the nearest parent that has a handler.
			var handlers = go.components.OfType<EventSystems.IPointerClickHandler>().ToList();
			foreach (var h in handlers) Guard(() => h.OnPointerClick(new EventSystems.PointerEventData()));
			return handlers.Count > 0;
		}

		static void Each(List<MonoBehaviour> list, string message)
		{
			foreach (var b in list)
				if (b.enabledNow && !b.destroyed) Call(b, message);
		}

		internal static void Guard(Action a)
		{
			try { a(); } catch (Exception e) {
				if (e is System.Reflection.TargetInvocationException) e = e.InnerException;
				Debug.LogError(e.ToString());
			}
		}

		static void Call(MonoBehaviour b, string message)
		{
			string key = b.GetType().FullName + "." + message;
			System.Reflection.MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
						System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[key] = m;
			}
			// The return value is dropped, so a message written as an IEnumerator, such as a
			// coroutine Start, runs none of its body; Unity runs it as a coroutine.
			if (m != null) Guard(() => m.Invoke(b, null));
		}

		internal static List<GameObject> Tree(GameObject go)
		{
			var list = new List<GameObject> { go };
			foreach (var t in go.transform.children) list.AddRange(Tree(t.gameObject));
			return list;
		}

		internal static void ChangeActive(GameObject go, Action change)
		{
			var tree = Tree(go);
			var was = tree.Select(g => g.activeInHierarchy).ToList();
			change();
			if (building) return;
			for (int i = 0; i < tree.Count; i++) {
				bool isActive = tree[i].activeInHierarchy;
				if (isActive && !was[i])
					foreach (var c in tree[i].components.ToList()) Wake(c);
				else if (!isActive && was[i])
					foreach (var c in tree[i].components.ToList()) Disable(c);
			}
		}

		internal static void Wake(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || b.destroyed) return;
			if (!b.awoken && b.gameObject.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
			if (!b.enabledNow && b.gameObject.activeInHierarchy && !b.destroyed) { b.enabledNow = true; Call(b, "OnEnable"); }
		}

		static void Disable(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || !b.enabledNow) return;
			b.enabledNow = false;
			foreach (var r in coroutines.Where(r => r.owner == b)) r.done = true;
			Call(b, "OnDisable");
		}

		static void DestroyNow(Object o)
		{
			var go = o as GameObject;
			if (o.destroyed) return;
			if (go == null) {
				var c = o as Component;
				// A component destroyed on its own gets OnDisable but no OnDestroy, which Unity
				// would call.
				if (c != null) { Disable(c); c.gameObject.components.Remove(c); }
				o.destroyed = true;
				return;
			}
			var tree = Tree(go);
			foreach (var g in tree)
				if (g.activeInHierarchy) foreach (var c in g.components.ToList()) Disable(c);
			foreach (var g in tree) {
				foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList()) Call(b, "OnDestroy");
				foreach (var c in g.components) c.destroyed = true;
				g.destroyed = true;
				objects.Remove(g);
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		/// <summary>Null public List/array fields become empty and null strings "", as Unity's serializer leaves them.</summary>
		internal static void FillSerialized(Component c)
		{
			// Only public fields are filled; Unity's serializer also fills private fields marked
			// [SerializeField].
			foreach (var f in c.GetType().GetFields()) {
				if (f.IsStatic || f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, "");
				else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		internal static GameObject Instantiate(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			var copy = Clone(original, map);
			foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
				for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
						System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)) {
						// Only fields that hold an Object directly are remapped to the copy.
						// References inside lists or arrays still point at the original hierarchy,
						// while Unity remaps those too.
						var v = f.GetValue(c) as Object;
						Object mapped;
						if (v != null && map.TryGetValue(v, out mapped)) f.SetValue(c, mapped);
					}
			if (!building)
				foreach (var g in Tree(copy))
					if (g.activeInHierarchy) foreach (var c in g.components.ToList()) Wake(c);
			return copy;
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			var t = (Transform)source.transform.Copy();
			t.parentTransform = null;
			t.children = new List<Transform>();
			var go = new GameObject(source.name, t);
			go.active = source.active;
			map[source] = go;
			map[source.transform] = t;
			foreach (var c in source.components.Skip(1)) {
				// MemberwiseClone copies every field, non-serialized ones too, and the copy shares
				// its lists and arrays with the source; Unity copies only serialized fields, each
				// into its own collection.
				var k = (Component)c.Copy();
				k.gameObject = go;
				var b = k as MonoBehaviour;
				if (b != null) b.awoken = b.enabledNow = b.started = false;
				go.components.Add(k);
				map[c] = k;
			}
			foreach (var child in source.transform.children) {
				var cg = Clone(child.gameObject, map);
				cg.transform.parentTransform = t;
				t.children.Add(cg.transform);
			}
			return go;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (!c.done) {
				var top = c.stack.Peek();
				bool more = false;
				Guard(() => more = top.MoveNext());
				if (!more) {
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.wait = y;
				c.since = frame;
				c.resumeFrame = endOfFrame ? frame + 1 : frame;
				if (y is WaitForSeconds) c.until = now + ((WaitForSeconds)y).seconds - 1e-6;
				return;
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.wait is WaitForEndOfFrame) return endOfFrame && frame >= c.resumeFrame;
			if (endOfFrame || frame <= c.since) return false;
			if (c.wait is WaitForSeconds) return now >= c.until;
			if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
			if (c.wait is WWW) return ((WWW)c.wait).isDone;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (var c in coroutines.ToList()) {
				if (!c.done && (c.owner.destroyed || !c.owner.enabledNow)) c.done = true;
				if (!c.done && Ready(c)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
