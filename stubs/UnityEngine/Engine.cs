// Stand-in for the Unity engine's scene, objects and frame loop: only the members the game's
// scripts call, plus Engine, the host's handle to run frames and move and press the mouse.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>
		/// A copy of the GameObject with copies of its components, placed and live in the scene.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var source = (GameObject)original;
			var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
			copy.parts.AddRange(source.parts.Skip(1).Select(part => part.CopyTo(copy)));
			copy.transform.localScale = source.transform.localScale;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Wake(copy);
			return copy;
		}

		/// <summary>
		/// The object stops running at once and is gone at the end of the frame.
		/// </summary>
		public static void Destroy (Object target) {
			((GameObject)target).destroyed = true;
		}
	}

	public class GameObject : Object {
		internal List<Component> parts = new List<Component>();
		internal bool active = true, destroyed;
		public string tag = "Untagged";

		public GameObject (string name) {
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)parts[0];
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public bool activeSelf => active;

		public void SetActive (bool value) {
			active = value;
			Engine.Wake(this);
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent (Type type) {
			var part = (Component)Activator.CreateInstance(type);
			part.gameObject = this;
			parts.Add(part);
			Engine.Wake(this);
			return part;
		}

		public T GetComponent<T> () where T : Component => (T)GetComponent(typeof(T));

		public Component GetComponent (Type type) => parts.FirstOrDefault(type.IsInstanceOfType);

		internal void Send (string message, object value) {
			foreach (var behaviour in parts.OfType<MonoBehaviour>())
				behaviour.Call(message, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Renderer renderer => gameObject.renderer;
		public AudioSource audio => gameObject.GetComponent<AudioSource>();
		public Camera camera => gameObject.GetComponent<Camera>();
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }

		internal virtual Component CopyTo (GameObject owner) {
			var copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		public void StartCoroutine (IEnumerator routine) {
			Engine.Resume(new Engine.Routine { owner = this, body = routine });
		}

		internal override Component CopyTo (GameObject owner) {
			var copy = (MonoBehaviour)base.CopyTo(owner);
			copy.awoken = copy.started = false;
			return copy;
		}

		/// <summary>
		/// Calls a callback or message by name, private or not, as Unity does.
		/// </summary>
		internal void Call (string method, params object[] args) {
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;

		/// <summary>
		/// A child's position follows its parent's; setting the parent keeps the world position.
		/// </summary>
		public Transform parent {
			get => parentTransform;
			set { var keep = position; parentTransform = value; position = keep; }
		}

		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}

		public Vector3 up => rotation * Vector3.up;

		public void Translate (Vector3 translation) {
			position = position + rotation * translation;
		}
	}

	public class WaitForSeconds {
		internal float until;

		public WaitForSeconds (float seconds) {
			until = Time.time + seconds;
		}
	}

	public static class Time {
		public static float time, deltaTime, timeScale = 1;
	}

	public static class Input {
		internal static bool down, up;
		public static Vector3 mousePosition;

		public static bool GetMouseButtonDown (int button) => button == 0 && down;

		public static bool GetMouseButtonUp (int button) => button == 0 && up;
	}

	public static class Application {
		public static string loadedLevelName = "";

		public static void LoadLevel (string name) {
			loadedLevelName = name;
		}
	}

	public class RequireComponent : Attribute {
		public RequireComponent (Type type) { }
	}

	public class AddComponentMenu : Attribute {
		public AddComponentMenu (string menuName) { }
	}

	public class ExecuteInEditMode : Attribute { }

	/// <summary>
	/// The host's side of the engine: holds the scene, runs frames of 1/60 s as Unity orders them
	/// and takes the mouse.
	/// </summary>
	public static class Engine {
		public const float frameTime = 1 / 60f;
		public static List<GameObject> objects = new List<GameObject>();
		static List<Routine> routines = new List<Routine>();
		static int frameCount;
		static bool pressed, released;

		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
		}

		public static void Reset () {
			objects.Clear();
			routines.Clear();
			Physics.contacts.Clear();
			Time.time = 0;
			Time.timeScale = 1;
		}

		/// <summary>
		/// Takes an object out of the running scene, to be copied by Instantiate.
		/// </summary>
		public static GameObject Prefab (GameObject original) {
			objects.Remove(original);
			return original;
		}

		/// <summary>
		/// Moves the pointer, in screen pixels, and presses or releases the button; the next frame
		/// sees it.
		/// </summary>
		public static void Mouse (bool down, float x, float y) {
			Input.mousePosition = new Vector3(x, y, 0);
			pressed |= down;
			released |= !down;
		}

		public static void Run (float seconds) {
			for (int i = 0; i < Math.Round(seconds / frameTime); i++)
				Frame();
		}

		public static void Frame () {
			Input.down = pressed;
			Input.up = released;
			pressed = released = false;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Physics.Step();
			foreach (var behaviour in Live<MonoBehaviour>())
				if (!behaviour.started) {
					behaviour.started = true;
					behaviour.Call("Start");
				}
			Each("Update");
			foreach (var routine in routines.ToList())
				if (Alive(routine.owner.gameObject) && Ready(routine))
					Resume(routine);
			Each("LateUpdate");
			objects.RemoveAll(target => target.destroyed);
			routines.RemoveAll(routine => routine.owner.gameObject.destroyed);
			frameCount++;
		}

		internal static bool Alive (GameObject target) => target.active && !target.destroyed && objects.Contains(target);

		internal static List<T> Live<T> () where T : Component => objects.Where(Alive).SelectMany(target => target.parts.OfType<T>()).ToList();

		static void Each (string method) {
			foreach (var behaviour in Live<MonoBehaviour>())
				if (behaviour.started && Alive(behaviour.gameObject))
					behaviour.Call(method);
		}

		internal static void Wake (GameObject target) {
			if (Alive(target))
				foreach (var behaviour in target.parts.OfType<MonoBehaviour>().Where(part => !part.awoken)) {
					behaviour.awoken = true;
					behaviour.Call("Awake");
				}
		}

		/// <summary>
		/// Runs a coroutine to its next yield: null waits a frame, WaitForSeconds scaled time and a
		/// WWW until it is done.
		/// </summary>
		internal static void Resume (Routine routine) {
			routines.Remove(routine);
			if (routine.body.MoveNext()) {
				routine.frame = frameCount;
				routines.Add(routine);
			}
		}

		static bool Ready (Routine routine) => routine.body.Current switch {
			WaitForSeconds wait => Time.time >= wait.until,
			WWW request => request.isDone,
			_ => frameCount > routine.frame
		};
	}
}
