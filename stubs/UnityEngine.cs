// Stand-in for Unity's engine (UnityEngine), which is the host and can't be had here: objects and components,
// transforms, the frame loop that the host drives (Host), input, screen, time, PlayerPrefs in a text file,
// sprites, particles, audio without a device, the animator and GUI labels. Only what the game and its host call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		public Transform transform;
		readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			foreach (Type type in types)
				if (type != typeof(RectTransform)) AddComponent(type);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (component is Behaviour behaviour) Host.Add(behaviour);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Host.Refresh();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool live, awoken, started;
		public bool enabled { get => isEnabled; set { isEnabled = value; Host.Refresh(); } }
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) => Debug.Log(message);
	}

	// The host's side of Unity: runs the frames and empties the scene.
	public static class Host
	{
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		internal static void Add(Behaviour behaviour)
		{
			behaviours.Add(behaviour);
			Refresh();
		}

		// Awake and OnEnable for what became active and enabled, OnDisable for what stopped being so.
		internal static void Refresh()
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				bool live = b.enabled && b.gameObject.activeInHierarchy;
				if (live == b.live) continue;
				b.live = live;
				if (live && !b.awoken)
				{
					b.awoken = true;
					// Awake is sent only once the behaviour is both enabled and on an active
					// object, unlike Unity, which also sends it to a disabled script on an active
					// object.
					Send(b, "Awake");
				}
				Send(b, live ? "OnEnable" : "OnDisable");
			}
		}

		/// <summary>
		/// Only Start, Update and OnGUI are sent, with OnGUI once per frame. Unity also sends
		/// FixedUpdate and LateUpdate and may call OnGUI several times a frame.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			GUI.labels.Clear();
			foreach (Behaviour b in Live())
				if (!b.started)
				{
					b.started = true;
					Send(b, "Start");
				}
			foreach (Behaviour b in Live()) Send(b, "Update");
			foreach (Behaviour b in Live()) Send(b, "OnGUI");
		}

		// As loading another scene does: what was enabled gets OnDisable, and nothing is left.
		public static void Clear()
		{
			foreach (Behaviour b in Live()) Send(b, "OnDisable");
			behaviours.Clear();
			// Time.time restarts at 0 here, unlike Unity, where it keeps counting across scene
			// loads. No OnDestroy is sent.
			Time.time = 0;
		}

		internal static IEnumerable<Behaviour> Live() => behaviours.ToArray().Where(b => b.live);

		static void Send(Behaviour b, string message)
		{
			if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method))
				messages[(b.GetType(), message)] = method = b.GetType().GetMethod(message,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			method?.Invoke(b, null);
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		public Transform parent
		{
			get => parentTransform;
			// Setting a parent keeps localPosition, so the world position moves with the new
			// parent. Unity's parent setter keeps the world position instead.
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

		public Vector3 position
		{
			// Rotation plays no part here, unlike Unity's position, which applies the parent's
			// rotation.
			get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
			set
			{
				if (parent == null) { localPosition = value; return; }
				Vector3 scale = parent.lossyScale, offset = value - parent.position;
				localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, scale.z == 0 ? 0 : offset.z / scale.z);
			}
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize;
		/// <summary>
		/// This returns the first live camera, with no check of the MainCamera tag that Unity's
		/// Camera.main requires.
		/// </summary>
		public static Camera main => Host.Live().OfType<Camera>().FirstOrDefault();
	}

	public static class Time
	{
		public static float deltaTime, time;
	}

	public static class Screen
	{
		public static int width = 720, height = 1280;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	// The host sets the fingers and the tilt of the phone.
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	// Kept in a text file, one key=value a line; the path can be set (tests use their own file).
	public static class PlayerPrefs
	{
		static string file = "PlayerPrefs.txt";
		static Dictionary<string, int> data;

		public static string path { get => file; set { file = value; data = null; } }

		static Dictionary<string, int> Data => data ??= File.Exists(file)
			? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
			: new Dictionary<string, int>();

		public static void SetInt(string key, int value) => Data[key] = value;
		public static int GetInt(string key) => Data.TryGetValue(key, out int value) ? value : 0;
		public static void Save() => File.WriteAllLines(file, Data.Select(pair => pair.Key + "=" + pair.Value));
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
		public static float Abs(float value) => Math.Abs(value);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static int CeilToInt(float value) => (int)Math.Ceiling(value);
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	// A blank placeholder for the art: only its size.
	public class Sprite : Object
	{
		public Bounds bounds;
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Bounds bounds => new Bounds(transform.position, Vector3.Scale(sprite.bounds.size, transform.lossyScale));
	}

	public class ParticleSystem : Component
	{
		public class MainModule
		{
			public Color startColor;
		}

		public MainModule main = new MainModule();
		public bool isPlaying;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	// No sound device: playing is a state until Stop.
	public class AudioSource : Behaviour
	{
		public bool loop, isPlaying;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	// Remembers the state it plays and how long it has played it.
	public class Animator : Behaviour
	{
		public string state;
		public float time;

		public void Play(string stateName, int layer, float normalizedTime)
		{
			state = stateName;
			time = normalizedTime;
		}

		void Update() => time += Time.deltaTime;
	}

	public enum TextAnchor { UpperLeft }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	// Keeps the frame's labels for the host to print.
	public static class GUI
	{
		public static readonly List<string> labels = new List<string>();
		/// <summary>
		/// Nothing is drawn; the text is only recorded.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
	}

	// Named by the game's scripts (Random = UnityEngine.Random) and not called.
	public static class Random { }

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	public class SpaceAttribute : Attribute { }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		event UnityAction calls;
		public void AddListener(UnityAction call) => calls += call;
		public void Invoke() => calls?.Invoke();
	}

	public class UnityEvent<T0>
	{
		event UnityAction<T0> calls;
		public void AddListener(UnityAction<T0> call) => calls += call;
		public void Invoke(T0 arg0) => calls?.Invoke(arg0);
	}
}

// Named by the game's scripts' using lines and not called: a namespace needs a type to exist in a library.
namespace UnityEngine.EventSystems { class Unused { } }

namespace UnityEngine.SceneManagement { class Unused { } }
