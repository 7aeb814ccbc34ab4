// Stand-in for the Unity engine: the objects, components and values that the game's scripts use,
// and Engine, the engine's own part that runs frames. It is not the engine; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using BigGustave;

namespace UnityEngine
{
	// The engine's own part: runs frames over the active objects and adds components with their
	// serialized fields set as a scene sets them.
	public static class Engine
	{
		internal static readonly List<Transform> roots = new List<Transform>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static List<Action> later = new List<Action>();
		private static int frame;

		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public object wait;
			public int frame;
		}

		// Adds T with the given fields, private [SerializeField] ones too, set before its Awake.
		public static T AddComponent<T>(GameObject go, params (string name, object value)[] fields) where T : Component
		{
			return (T)go.Add(typeof(T), c =>
			{
				foreach (var field in fields)
				{
					typeof(T).GetField(field.name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, field.value);
				}
			});
		}

		// One frame: what the stand-in hosts finished, Start of new components, Update, then
		// coroutines (null and WWW), then those waiting for the end of the frame.
		public static void RunFrame(float deltaTime = 0.02f)
		{
			frame++;
			Time.time += deltaTime;

			var actions = later;
			later = new List<Action>();
			foreach (var action in actions)
			{
				action();
			}

			var behaviours = Active(roots).SelectMany(go => go.components).OfType<Behaviour>().ToList();
			foreach (var behaviour in behaviours)
			{
				if (behaviour != null && behaviour.enabled && !behaviour.started)
				{
					behaviour.started = true;
					behaviour.Call("Start");
				}
			}
			foreach (var behaviour in behaviours)
			{
				if (behaviour != null && behaviour.enabled)
				{
					behaviour.Call("Update");
				}
			}

			Resume(r => (r.wait == null && r.frame < frame) || (r.wait is WWW && ((WWW)r.wait).isDone));
			Resume(r => r.wait is WaitForEndOfFrame);
		}

		// A fresh start: every object destroyed, no coroutines, time and PlayerPrefs cleared.
		public static void Reset()
		{
			foreach (var root in roots.ToArray())
			{
				Object.Destroy(root.gameObject);
			}
			routines.Clear();
			later.Clear();
			Time.time = 0;
			PlayerPrefs.ints.Clear();
		}

		// What a host (store, ads) answers arrives on the next frame.
		internal static void Later(Action action) { later.Add(action); }

		internal static IEnumerable<GameObject> Active(List<Transform> level)
		{
			foreach (var t in level.ToArray())
			{
				if (t.gameObject.activeSelf)
				{
					yield return t.gameObject;
					foreach (var go in Active(t.children))
					{
						yield return go;
					}
				}
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var routine = new Routine { owner = owner, body = body };
			routines.Add(routine);
			Step(routine);
		}

		private static void Resume(Func<Routine, bool> ready)
		{
			foreach (var routine in routines.ToArray())
			{
				if (ready(routine))
				{
					Step(routine);
				}
			}
		}

		private static void Step(Routine routine)
		{
			// Only a destroyed owner ends a coroutine here; Unity also stops an object's
			// coroutines when the object is deactivated.
			if (routine.owner == null || !routine.body.MoveNext())
			{
				routines.Remove(routine);
				return;
			}
			routine.wait = routine.body.Current;
			routine.frame = frame;
		}
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return this == other as Object; }

		public override int GetHashCode() { return base.GetHashCode(); }

		public static GameObject Instantiate(GameObject original)
		{
			var clone = original.Clone(null);
			clone.name = original.name + "(Clone)";
			return clone;
		}

		public static void Destroy(Object obj)
		{
			var go = obj as GameObject;
			// Destruction takes effect at once, so == null holds straight after this call, whereas
			// Unity destroys the object only after the current Update loop.
			obj.destroyed = true;
			if ((object)go != null)
			{
				go.transform.siblings.Remove(go.transform);
				foreach (var child in go.transform.children.ToArray())
				{
					Destroy(child.gameObject);
				}
				go.components.ForEach(c => c.destroyed = true);
			}
		}

		// One scene here, never unloaded.
		public static void DontDestroyOnLoad(Object obj) { }
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			activeSelf = true;
			// Every new object gets a RectTransform here, whereas in Unity only UI objects have
			// one and others get a plain Transform.
			transform = (Transform)Attach(new RectTransform());
			transform.SetParent(null);
		}

		private bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			// Only Awake is ever called on activation; OnEnable and OnDisable, which Unity calls
			// when an object is activated and deactivated, are never called here.
			WakeUp();
		}

		public T AddComponent<T>() where T : Component { return (T)Add(typeof(T), null); }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public static GameObject Find(string name)
		{
			return Engine.Active(Engine.roots).FirstOrDefault(go => go.name == name);
		}

		internal Component Add(Type type, Action<Component> beforeAwake)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!components.Any(required.type.IsInstanceOfType))
				{
					Add(required.type, null);
				}
			}
			var component = Attach((Component)Activator.CreateInstance(type));
			if (beforeAwake != null)
			{
				beforeAwake(component);
			}
			WakeUp();
			return component;
		}

		internal GameObject Clone(Transform parent)
		{
			var go = (GameObject)MemberwiseClone();
			go.components = new List<Component>();
			foreach (var component in components)
			{
				go.Attach(component.Copy());
			}
			go.transform = (Transform)go.components[0];
			go.transform.children = new List<Transform>();
			go.transform.SetParent(parent);
			foreach (var child in transform.children)
			{
				child.gameObject.Clone(go.transform);
			}
			go.WakeUp();
			return go;
		}

		private Component Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		private void WakeUp()
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (var component in components.ToArray())
			{
				if (!component.awoken && !destroyed)
				{
					component.awoken = true;
					component.Call("Awake");
				}
			}
			foreach (var child in transform.children.ToArray())
			{
				child.gameObject.WakeUp();
			}
		}
	}

	public class Component : Object
	{
		internal bool awoken;

		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(gameObject, found, includeInactive);
			return found.ToArray();
		}

		private static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
		{
			if (go.activeSelf || includeInactive)
			{
				found.AddRange(go.components.OfType<T>());
				foreach (var child in go.transform.children)
				{
					Collect(child.gameObject, found, includeInactive);
				}
			}
		}

		internal Component Copy()
		{
			var copy = (Component)MemberwiseClone();
			copy.awoken = false;
			if (copy is Behaviour)
			{
				((Behaviour)copy).started = false;
			}
			return copy;
		}

		internal void Call(string method)
		{
			var info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			if (info != null)
			{
				// Exceptions from Awake, Start and Update reach the caller and stop the frame,
				// whereas Unity logs them and goes on with the other scripts.
				info.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool started;
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		private Transform _parent;

		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}

		internal List<Transform> siblings { get { return _parent == null ? Engine.roots : _parent.children; } }

		public void SetParent(Transform parent)
		{
			siblings.Remove(this);
			_parent = parent;
			siblings.Add(this);
		}

		public int GetSiblingIndex() { return siblings.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			siblings.Remove(this);
			siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
		}
	}

	// Every object's transform: its rect is its anchors' span of its parent's rect, or of the screen.
	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

		public Rect rect
		{
			get
			{
				var outer = parent == null ? new Rect(0, 0, Screen.width, Screen.height) : ((RectTransform)parent).rect;
				// The rect always starts at 0,0 and takes its size from the anchors alone; Unity
				// also adds sizeDelta and places the rect by its pivot.
				return new Rect(0, 0, (anchorMax.x - anchorMin.x) * outer.width, (anchorMax.y - anchorMin.y) * outer.height);
			}
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// Degrees about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z)
		{
			return Turn(new Vector3(0, 1, 0), y) * Turn(new Vector3(1, 0, 0), x) * Turn(new Vector3(0, 0, 1), z);
		}

		private static Quaternion Turn(Vector3 axis, float degrees)
		{
			var half = degrees * Math.PI / 360;
			var s = axis * (float)Math.Sin(half);
			return new Quaternion(s.x, s.y, s.z, (float)Math.Cos(half));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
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
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}

		public static implicit operator Color32(Color c) { return new Color32(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a)); }

		private static byte Byte(float f) { return (byte)Math.Round(Math.Clamp(f, 0, 1) * 255); }
	}

	public static class Mathf
	{
		public static float Round(float f) { return (float)Math.Round(f); }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1080 by 1920 screen, where Unity reports the real display's size.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
	}

	public enum RuntimePlatform { OSXPlayer, LinuxPlayer, IPhonePlayer, Android }

	public enum SystemLanguage { English, Russian, Unknown }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool isEditor;
		public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "persistentData")).FullName;

		// The language of the machine's UI culture.
		public static SystemLanguage systemLanguage
		{
			get
			{
				var culture = CultureInfo.CurrentUICulture;
				SystemLanguage language;
				return Enum.TryParse((culture.IsNeutralCulture ? culture : culture.Parent).EnglishName, out language) ? language : SystemLanguage.Unknown;
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Ints only, kept in memory, so nothing outlives the process; Unity's PlayerPrefs also
		/// holds floats and strings and saves them to disk.
		/// </summary>
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	// A real HTTP GET; error is set when it fails.
	public class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private readonly Task task;

		public string error;

		public WWW(string url)
		{
			task = Task.Run(async () =>
			{
				try
				{
					// The response body is thrown away, so unlike Unity's WWW there is no text or
					// bytes to read; only isDone and error are kept.
					await client.GetStringAsync(url);
				}
				catch (Exception e)
				{
					error = e.Message;
				}
			});
		}

		public bool isDone { get { return task.IsCompleted; } }

		public void Dispose() { }
	}

	public class WaitForEndOfFrame { }

	public class SerializeField : Attribute { }

	public class HideInInspector : Attribute { }

	public class Tooltip : Attribute
	{
		public Tooltip(string tooltip) { }
	}

	public class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type type) { this.type = type; }
	}

	public class Texture2D : Object
	{
		private readonly Color[] pixels;

		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		// Row by row from the bottom-left corner.
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
			{
				Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
			}
			return block;
		}

		public void SetPixels(Color[] colors) { colors.CopyTo(pixels, 0); }

		// No GPU here.
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			var png = PngBuilder.Create(width, height, true);
			for (int i = 0; i < pixels.Length; i++)
			{
				Color32 c = pixels[i];
				png.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), i % width, height - 1 - i / width);
			}
			using (var stream = new MemoryStream())
			{
				png.Save(stream);
				return stream.ToArray();
			}
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
		{
			// The pivot is ignored and not stored, whereas Unity keeps it on the sprite.
			return new Sprite { texture = texture, rect = rect, textureRect = rect, pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public bool enabled = true;

		// The sprite's size in units, scaled and turned, as an axis-aligned box.
		public Bounds bounds
		{
			get
			{
				var width = transform.rotation * new Vector3(sprite.rect.width / sprite.pixelsPerUnit * transform.localScale.x, 0, 0);
				var height = transform.rotation * new Vector3(0, sprite.rect.height / sprite.pixelsPerUnit * transform.localScale.y, 0);
				return new Bounds(transform.position, new Vector3(Math.Abs(width.x) + Math.Abs(height.x),
					Math.Abs(width.y) + Math.Abs(height.y), Math.Abs(width.z) + Math.Abs(height.z)));
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour { public Sprite sprite; }

	public class Text : MonoBehaviour
	{
		public string text;
		public int fontSize = 14;
	}
}
