// Plain stand-in for the Unity engine, so that the scripts in src/ build and run without Unity. It holds
// only the members that src/, the other stubs and the example call: nothing is rendered, simulated or
// heard. It also stands in for the Java ad library behind AndroidJavaObject, which only records each
// call in Engine.log; no ad is shown. Engine is the host's side: the scene's objects and the frame driver.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class SerializeField : Attribute
	{
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object o)
		{
			return o != null && !o.destroyed;
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = ((GameObject)original).Clone();
			go.name += "(Clone)";
			return go;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = (GameObject)Instantiate(original);
			go.transform.position = position;
			go.transform.rotation = rotation;
			return go;
		}

		/// <summary>
		/// Destruction takes effect at once here, in the middle of the caller's frame, while Unity
		/// defers Destroy to the end of the current frame.
		/// </summary>
		public static void DestroyObject(Object o)
		{
			o.Destroy();
		}

		internal virtual void Destroy()
		{
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object o)
		{
			((o as Component)?.gameObject ?? (GameObject)o).keep = true;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		// 0: new, 1: awoken, 2: started
		internal int stage;

		public Transform transform => gameObject.transform;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public Component GetComponent(Type type) => gameObject.GetComponent(type);

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		internal Component CopyTo(GameObject go)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = go;
			copy.stage = 0;
			return copy;
		}

		internal override void Destroy()
		{
			base.Destroy();
			gameObject.components.Remove(this);
		}
	}

	public class MonoBehaviour : Component
	{
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add((Time.time + time, this, methodName));
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool active = true;
		public Transform transform;
		internal bool keep;
		public List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		/// <summary>
		/// Awake is not called here; Engine.Frame calls it on the next frame. Unity calls Awake
		/// inside AddComponent when the object is active.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.active && o.name == name);

		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.active && o.tag == tag).ToArray();

		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
			{
				Engine.Call(c, methodName, value);
			}
		}

		internal GameObject Clone()
		{
			GameObject go = new GameObject(name) { tag = tag, active = active };
			go.transform.position = transform.position;
			go.transform.rotation = transform.rotation;
			go.transform.localScale = transform.localScale;
			go.components.AddRange(components.Select(c => c.CopyTo(go)));
			foreach (Transform child in transform.children)
			{
				child.gameObject.Clone().transform.parent = go.transform;
			}
			return go;
		}

		internal override void Destroy()
		{
			if (destroyed)
			{
				return;
			}
			base.Destroy();
			Engine.objects.Remove(this);
			transform.parent = null;
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.Destroy();
			}
			foreach (Component c in components)
			{
				c.destroyed = true;
				Engine.Call(c, "OnDestroy");
			}
		}
	}

	public class Transform : Component
	{
		/// <summary>
		/// A plain field, unlike Unity's world-space position. A child does not move with its
		/// parent, and setting parent changes no position.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 localEulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value.x, value.y, value.z);
		}

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public int childCount => children.Count;

		public int GetChildCount() => children.Count;

		public Transform GetChild(int index) => children[index];

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);

		public override string ToString() => $"({x:0.####}, {y:0.####}, {z:0.####})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		// Unity's order: about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);

		private static Quaternion Axis(float ax, float ay, float az, float degrees)
		{
			double half = degrees * Math.PI / 360;
			float s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}

		public Vector3 eulerAngles => new Vector3(
			Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
			Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
			Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

		// In [0, 360): an angle a hair below 0 would round to 360.
		private static float Degrees(double radians)
		{
			float degrees = (float)((radians * 180 / Math.PI + 360) % 360);
			return degrees < 360 ? degrees : 0;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains(float px, float py) => px >= x && px < x + width && py >= y && py < y + height;

		public override string ToString() => $"{x:0},{y:0},{width:0},{height:0}";
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
	}

	public static class Time
	{
		public static float time, fixedTime, deltaTime;
	}

	public static class Screen
	{
		public static int width, height;
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public enum RuntimePlatform
	{
		WindowsEditor,
		Android
	}

	// The host sets a key, the axes and a tap point (GUI coordinates) for one frame.
	public static class Input
	{
		public static KeyCode? key;
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3? tap;

		public static bool GetKeyDown(KeyCode k) => key == k;

		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

		public static void ResetInputAxes()
		{
			key = null;
			axes.Clear();
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform;

		/// <summary>
		/// Only root objects not marked by DontDestroyOnLoad are destroyed, at once, and no scene
		/// is loaded. Unity replaces the scene with the named level's objects.
		/// </summary>
		public static void LoadLevel(string name)
		{
			Engine.log.Add("LoadLevel " + name);
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.transform.parent == null && !go.keep)
				{
					Object.DestroyObject(go);
				}
			}
		}

		public static void Quit() => Engine.log.Add("Quit");

		public static void OpenURL(string url) => Engine.log.Add("OpenURL " + url);
	}

	public class Texture : Object
	{
	}

	public class GUIStyle
	{
		public string name;
	}

	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image) => Engine.drawn.Add("texture " + image.name + " " + position);

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Engine.drawn.Add("button " + (text == "" ? style.name : text) + " " + position);
			return Input.tap is Vector3 t && position.Contains(t.x, t.y);
		}
	}

	// A simple layout: one element a row, or side by side between BeginHorizontal and EndHorizontal.
	public static class GUILayout
	{
		internal static float x, y;
		private static bool row;

		/// <summary>
		/// Each element is 7 pixels per character wide and 22 pixels high, whatever the style,
		/// whereas Unity measures text with the style.
		/// </summary>
		private static Rect Next(string text)
		{
			Rect r = new Rect(x, y, 7 * text.Length, 22);
			if (row)
			{
				x += r.width;
			}
			else
			{
				y += r.height;
			}
			return r;
		}

		public static void Label(string text) => Engine.drawn.Add("label " + text.Replace("\n", " ") + " " + Next(text));

		public static bool Button(string text) => GUI.Button(Next(text), text, null);

		public static void BeginHorizontal() => row = true;

		public static void EndHorizontal()
		{
			row = false;
			x = 0;
			y += 22;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool freezeRotation;
		private bool kinematic;

		// A kinematic body is no longer moved by physics, so it keeps no motion of its own.
		public bool isKinematic
		{
			get => kinematic;
			set
			{
				kinematic = value;
				if (value)
				{
					velocity = angularVelocity = new Vector3();
				}
			}
		}

		/// <summary>
		/// Empty here; in Unity this wakes a sleeping body.
		/// </summary>
		public void WakeUp()
		{
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		private bool playing;
		private float started;

		public bool isPlaying => playing && (loop || Time.time - started < clip.length);

		public void Play()
		{
			playing = true;
			started = Time.time;
		}

		public void Stop() => playing = false;

		public void Pause() => playing = false;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory only and emptied by Engine.Reset, whereas Unity keeps these values on
		/// disk across runs.
		/// </summary>
		internal static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int v) ? v : defaultValue;

		public static void SetInt(string key, int value) => ints[key] = value;
	}

	// The Java ad library is an ad service and is not rebuilt: each call is only recorded.
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className) => Engine.log.Add("java new " + className);

		public void Call(string methodName, params object[] args) => Engine.log.Add($"java {methodName}({string.Join(", ", args)})");

		public void SetStatic<T>(string fieldName, T val) => Engine.log.Add($"java {fieldName} = {val}");
	}

	// The host's side: the scene's objects, what was recorded, and one frame at a time.
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		// Java calls, level loads, opened URLs and quits, in order.
		public static List<string> log = new List<string>();
		// What OnGUI drew in the last frame.
		public static List<string> drawn = new List<string>();
		internal static List<(float time, MonoBehaviour target, string method)> invokes = new List<(float, MonoBehaviour, string)>();
		private static double now;

		public static void Reset()
		{
			objects.Clear();
			log.Clear();
			drawn.Clear();
			invokes.Clear();
			PlayerPrefs.ints.Clear();
			Input.ResetInputAxes();
			now = Time.time = Time.fixedTime = Time.deltaTime = 0;
		}

		// An object kept out of the scene, to be instantiated.
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			objects.Remove(go);
			return go;
		}

		public static void Frame(float dt)
		{
			now += dt;
			Time.deltaTime = dt;
			Time.time = Time.fixedTime = (float)now;
			Each("Awake", 0);
			Each("Start", 1);
			Each("Update", 2);
			foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
			{
				invokes.Remove(due);
				if (due.target)
				{
					Call(due.target, due.method);
				}
			}
			drawn.Clear();
			GUILayout.x = GUILayout.y = 0;
			Each("OnGUI", 2);
			Input.ResetInputAxes();
			Input.tap = null;
		}

		private static void Each(string method, int stage)
		{
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour && go.active && !c.destroyed && c.stage == stage)
					{
						c.stage = Math.Min(stage + 1, 2);
						Call(c, method);
					}
				}
			}
		}

		internal static void Call(Component c, string method, object arg = null)
		{
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
		}
	}
}
