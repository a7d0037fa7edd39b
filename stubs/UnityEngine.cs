// Stand-in for the Unity engine: the parts of UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement
// and UnityEngine.EventSystems that the game's scripts call, over a plain frame loop (Engine.Frame)
// that the host runs. Positions only: no physics, rendering, sound or input devices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// Only GameObjects are cloned here, and a component argument fails on the null cast.
			// Unity also accepts a component and returns the clone's copy of it.
			var go = Clone(original as GameObject);
			go.name += "(Clone)";
			go.transform.position = position;
			go.transform.rotation = rotation;
			return go as T;
		}

		// Copies the whole hierarchy with every component's field values into the loaded scene.
		static GameObject Clone(GameObject original)
		{
			var go = new GameObject(original.name) { tag = original.tag, active = original.active };
			go.transform.rotation = original.transform.rotation;
			go.transform.local = original.transform.local;
			foreach (var c in original.components.Where(c => !(c is Transform)))
			{
				// MemberwiseClone copies fields as they are, so a script's references to objects
				// inside the original still point there. Unity redirects such references to the
				// matching objects of the clone.
				var copy = (Component)c.MemberwiseClone();
				copy.gameObject = go;
				if (copy is MonoBehaviour b)
					b.awoken = b.started = false;
				go.components.Add(copy);
			}
			foreach (var child in original.transform.children)
				Clone(child.gameObject).transform.Attach(go.transform);
			return go;
		}

		/// <summary>
		/// Anything but a GameObject is ignored here, whereas Unity's Destroy also removes a single
		/// component.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
				Engine.doomed.Add(go);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool active = true, destroyed;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// This stub never sends OnEnable; Unity sends it when an object becomes active.
		/// </summary>
		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (was && !value)
				Disable();
		}

		internal void Disable()
		{
			foreach (var b in components.OfType<MonoBehaviour>())
				Engine.Call(b, "OnDisable");
			foreach (var child in transform.children.Where(c => c.gameObject.active))
				child.gameObject.Disable();
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T t)
					return t;
			return default;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		/// <summary>
		/// An unknown tag simply finds nothing here; Unity throws for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) => Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Time.time + time });
		/// <summary>
		/// Unlike in Unity, coroutines here keep running after their object is deactivated; only a
		/// destroyed owner stops them.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
		public static void print(object message) => Debug.Log(message);
	}

	// Children keep their offset from the parent; rotation is not inherited.
	public class Transform : Component
	{
		internal Vector3 local;
		Transform up;
		internal List<Transform> children = new List<Transform>();
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			get => up == null ? local : up.position + local;
			set => local = up == null ? value : value - up.position;
		}

		public Transform parent { get => up; set => SetParent(value); }

		public void SetParent(Transform p)
		{
			var world = position;
			Attach(p);
			position = world;
		}

		internal void Attach(Transform p)
		{
			up?.children.Remove(this);
			up = p;
			p?.children.Add(this);
		}

		public Vector3 forward => new Vector3(2 * (rotation.x * rotation.z + rotation.w * rotation.y), 2 * (rotation.y * rotation.z - rotation.w * rotation.x), 1 - 2 * (rotation.x * rotation.x + rotation.y * rotation.y));

		// Turns about the vertical axis to face the target.
		public void LookAt(Transform target)
		{
			var d = target.position - position;
			double a = Math.Atan2(d.x, d.z) / 2;
			rotation = new Quaternion(0, (float)Math.Sin(a), 0, (float)Math.Cos(a));
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float d = Distance(current, target);
			return d <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / d);
		}

		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	}

	public class Rigidbody : Component { public bool isKinematic; }

	// A sphere around its object's position.
	public class Collider : Component
	{
		public bool isTrigger;
		public float radius = 0.5f;
	}

	public class Animation : Component
	{
		string playing;
		public void Play(string animation) => playing = animation;
		public bool IsPlaying(string animation) => playing == animation;
	}

	public class Sprite : Object { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float deltaTime, time, timeScale = 1;
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) => (int)Math.Floor(f);
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
	}

	// The player log: standard error.
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		/// <summary>
		/// Values live in memory for this run only and are ints alone. Unity saves PlayerPrefs
		/// between runs and stores floats and strings too.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => ints[key] = value;
		public static void DeleteAll() => ints.Clear();
	}

	public static class Application
	{
		// Quit ends the host's loop.
		public static bool isPlaying = true;
		public static void OpenURL(string url) => Console.WriteLine("open " + url);
		public static void Quit() => isPlaying = false;
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public static class QualitySettings
	{
		static int level;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) => level = index;
	}

	// Not a Unity class: the frame loop that the host runs, one call a frame.
	public static class Engine
	{
		internal class Timer { public MonoBehaviour owner; public string method; public IEnumerator routine; public float due; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> doomed = new List<GameObject>();
		internal static List<Timer> timers = new List<Timer>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// Takes an object and its children out of the scene, as a prefab asset.
		public static GameObject Prefab(GameObject go) => Remove(go, false);

		static GameObject Remove(GameObject go, bool destroyed)
		{
			objects.Remove(go);
			go.destroyed = destroyed;
			foreach (var child in go.transform.children)
				Remove(child.gameObject, destroyed);
			return go;
		}

		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			var live = Behaviours();
			// Awake waits for the next frame here, with Start in that same frame. Unity runs Awake
			// as soon as an active object or component is created or instantiated.
			foreach (var b in live.Where(b => !b.awoken))
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			foreach (var b in live.Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			Triggers();
			foreach (var t in timers.Where(t => t.due <= Time.time).ToList())
			{
				timers.Remove(t);
				if (t.owner.gameObject.destroyed)
					continue;
				if (t.routine == null)
					Call(t.owner, t.method);
				else
					Step(t.owner, t.routine);
			}
			foreach (var message in new[] { "Update", "LateUpdate" })
				foreach (var b in Behaviours().Where(b => b.started))
					if (b.gameObject.activeInHierarchy)
						Call(b, message);
			foreach (var go in doomed.ToList())
				Kill(go);
			doomed.Clear();
			if (SceneManager.pending is string scene)
			{
				SceneManager.pending = null;
				foreach (var go in objects.ToList())
					Kill(go);
				SceneManager.builders[scene]();
			}
		}

		static List<MonoBehaviour> Behaviours() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

		// OnTriggerEnter, on both objects, when two colliders start to overlap and one is a trigger.
		static void Triggers()
		{
			var colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// No Rigidbody is needed here for a trigger to fire, unlike in Unity.
					// OnTriggerStay and OnTriggerExit are never sent.
					if ((a.isTrigger || b.isTrigger) && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
						now.Add((a, b));
				}
			foreach (var (a, b) in now.Where(p => !touching.Contains(p)))
			{
				Send(a.gameObject, "OnTriggerEnter", b);
				Send(b.gameObject, "OnTriggerEnter", a);
			}
			touching = now;
		}

		static void Send(GameObject go, string message, object argument)
		{
			if (go.activeInHierarchy)
				foreach (var b in go.components.OfType<MonoBehaviour>())
					Call(b, message, argument);
		}

		// Calls a script's message by name; what it throws is logged and the frame goes on.
		internal static void Call(MonoBehaviour b, string message, params object[] arguments)
		{
			var m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				m?.Invoke(b, m.GetParameters().Length == 0 ? null : arguments);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		internal static void Step(MonoBehaviour owner, IEnumerator routine)
		{
			try
			{
				if (routine.MoveNext())
					timers.Add(new Timer { owner = owner, routine = routine, due = Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0) });
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}

		static void Kill(GameObject go)
		{
			if (go.destroyed)
				return;
			if (go.activeInHierarchy)
				go.Disable();
			go.transform.SetParent(null);
			Remove(go, true);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Not Unity's: the host registers a builder for each scene name.
		public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string pending;

		// The load happens at the end of the frame.
		public static void LoadScene(string sceneName) => pending = sceneName;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component { public string text = ""; }
	public class Image : Component { public Sprite sprite; }
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
