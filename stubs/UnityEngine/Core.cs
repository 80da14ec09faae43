// stand-in for unity's core: objects, components, transforms, messages, frames, resources and scenes
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		// a destroyed object equals null
		public static implicit operator bool(Object _o) => _o is not null && !_o.destroyed;
		public static bool operator ==(Object _a, Object _b) => _a ? ReferenceEquals(_a, _b) : !_b;
		public static bool operator !=(Object _a, Object _b) => !(_a == _b);

		/// <summary>
		/// Destroy takes effect at once here and sends no OnDisable or OnDestroy, whereas Unity
		/// destroys at the end of the frame and calls both.
		/// </summary>
		public static void Destroy(Object _o) {
			_o.destroyed = true;
			if (_o is GameObject gameObject) {
				gameObject.transform.parent?.children.Remove(gameObject.transform);
				foreach (Component c in gameObject.GetComponentsInChildren<Component>()) {
					c.destroyed = c.gameObject.destroyed = true;
				}
				Engine.objects.RemoveAll(o => o.destroyed);
			}
		}

		public static void Destroy(Object _o, float _time) => Engine.Invoke(_o, _time, 0, null, () => Destroy(_o));
		public static void DontDestroyOnLoad(Object _o) => ((GameObject)_o).kept = true;

		// a copy of the object's tree with the same names, layers and component types
		public static GameObject Instantiate(GameObject _original, Transform _parent = null) {
			GameObject clone = null;
			Engine.Build(() => clone = Clone(_original, _parent));
			clone.name += "(Clone)";
			return clone;
		}

		public static GameObject Instantiate(GameObject _original, Vector3 _position, Quaternion _rotation) {
			GameObject clone = Instantiate(_original);
			clone.transform.position = _position;
			clone.transform.rotation = _rotation;
			return clone;
		}

		private static GameObject Clone(GameObject _original, Transform _parent) {
			GameObject clone = new GameObject(_original.name) { layer = _original.layer };
			foreach (Component c in _original.components.Where(c => c.GetType() != typeof(Transform))) {
				clone.AddComponent(c.GetType());
			}
			clone.transform.SetParent(_parent, false);
			foreach (Transform child in _original.transform.children) {
				Clone(child.gameObject, clone.transform);
			}
			return clone;
		}
	}

	public class GameObject : Object {
		public Transform transform;
		public int layer;
		public string tag = "Untagged";
		public bool activeSelf = true;
		internal bool kept;
		internal List<Component> components = new List<Component>();

		public GameObject(string _name) {
			name = _name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Deactivating sends no OnDisable in this stub, unlike Unity.
		/// </summary>
		public void SetActive(bool _value) {
			bool was = activeInHierarchy;
			activeSelf = _value;
			if (!was && activeInHierarchy && Engine.building == 0) {
				Engine.Wake(GetComponentsInChildren<Component>());
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type _type) {
			Component c = (Component)Activator.CreateInstance(_type);
			c.gameObject = this;
			// a rect transform takes the transform's place
			if (c is Transform t) {
				components.Remove(transform);
				components.Insert(0, transform = t);
			} else {
				components.Add(c);
			}
			if (Engine.building == 0) {
				Engine.Wake(new[] { c });
			}
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

		// how the host reports contacts
		public void SendMessage(string _method, object _value) {
			foreach (Component c in components.ToList()) {
				Engine.Send(c, _method, _value);
			}
		}

		public static GameObject Find(string _name) => Engine.objects.FirstOrDefault(o => o.name == _name && o.activeInHierarchy);
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool awoken, started;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? (transform.parent ? transform.parent.GetComponentInParent<T>() : null);
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string _method, float _time) => InvokeRepeating(_method, _time, 0);
		public void InvokeRepeating(string _method, float _time, float _rate) => Engine.Invoke(this, _time, _rate, _method, () => Engine.Send(this, _method));
		public void CancelInvoke(string _method) => Engine.invokes.RemoveAll(c => c.owner == this && c.method == _method);
	}

	public enum Space { Self }

	// scale is not carried to children
	public class Transform : Component {
		public Vector3 localPosition, localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Transform parent { get => parentTransform; set => SetParent(value); }
		public Transform root => parent ? parent.root : this;

		public Vector3 position {
			get => parent ? parent.rotation * localPosition + parent.position : localPosition;
			set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
		}

		public Quaternion rotation {
			get => parent ? parent.rotation * localRotation : localRotation;
			set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
		}

		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

		public void SetParent(Transform _parent, bool _worldPositionStays = true) {
			Vector3 p = position;
			Quaternion r = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = _parent;
			_parent?.children.Add(this);
			if (_worldPositionStays) {
				position = p;
				rotation = r;
			}
		}

		public void Rotate(float _x, float _y, float _z, Space _space = Space.Self) => localRotation = localRotation * Quaternion.Euler(_x, _y, _z);
	}

	public static class Time {
		/// <summary>
		/// The step is fixed at 0.02 seconds here, whereas Unity's deltaTime follows each frame's
		/// real duration.
		/// </summary>
		public static float deltaTime = .02f, time;
	}

	// the host's loop: messages as unity calls them, one physics step a frame
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static int building;
		private static int frames;
		internal static List<(float time, float rate, Object owner, string method, Action action)> invokes = new List<(float, float, Object, string, Action)>();

		internal static void Send(Component _c, string _method, params object[] _args) =>
			_c.GetType().GetMethod(_method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(_c, BindingFlags.DoNotWrapExceptions, null, _args, null);

		internal static void Invoke(Object _owner, float _time, float _rate, string _method, Action _action) => invokes.Add((Time.time + _time, _rate, _owner, _method, _action));

		private static bool Live(Component _c) => _c && _c.gameObject.activeInHierarchy && (_c as Behaviour)?.enabled != false;

		// awake once, then enable
		internal static void Wake(IEnumerable<Component> _components) {
			foreach (Component c in _components.ToList()) {
				if (!c || !c.gameObject.activeInHierarchy) {
					continue;
				}
				if (!c.awoken) {
					c.awoken = true;
					Send(c, "Awake");
				}
				if (Live(c)) {
					Send(c, "OnEnable");
				}
			}
		}

		// objects made inside wake only once all of them are there
		internal static void Build(Action _build) {
			building++;
			_build();
			if (--building == 0) {
				Wake(objects.SelectMany(o => o.components).Where(c => !c.awoken));
			}
		}

		public static void Play(int _frames) {
			for (int i = 0; i < _frames; i++) {
				Time.time = ++frames * Time.deltaTime;
				List<Component> frame = objects.SelectMany(o => o.components).ToList();
				foreach (Component c in frame.Where(c => !c.started && Live(c))) {
					c.started = true;
					Send(c, "Start");
				}
				Each(frame, "FixedUpdate");
				foreach (Rigidbody body in frame.OfType<Rigidbody>().Where(Live)) {
					body.Step();
				}
				Each(frame, "Update");
				foreach (var call in invokes.Where(c => c.time <= Time.time).ToList()) {
					invokes.Remove(call);
					if (call.owner) {
						if (call.rate > 0) {
							invokes.Add((call.time + call.rate, call.rate, call.owner, call.method, call.action));
						}
						call.action();
					}
				}
			}
		}

		private static void Each(List<Component> _frame, string _method) {
			foreach (Component c in _frame.Where(Live)) {
				Send(c, _method);
			}
		}
	}

	public static class Application {
		public static void Quit() {
			foreach (Component c in Engine.objects.SelectMany(o => o.components).ToList()) {
				Engine.Send(c, "OnApplicationQuit");
			}
		}
	}

	// Assets/Resources: a .prefab file is built into objects, any other file is a blank asset
	public static class Resources {
		public static T Load<T>(string _path) where T : Object {
			string folder = Path.Combine("Assets/Resources", Path.GetDirectoryName(_path));
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(_path) + ".*").FirstOrDefault() : null;
			if (file == null) {
				return null;
			}
			if (typeof(T) != typeof(GameObject)) {
				T asset = (T)Activator.CreateInstance(typeof(T));
				asset.name = Path.GetFileName(_path);
				return asset;
			}
			// one object a line: two spaces of indent a level, the name, then its component types
			Transform[] levels = new Transform[16];
			Engine.building++;
			foreach (string line in File.ReadAllLines(file)) {
				string[] words = line.Trim().Split(' ');
				int level = (line.Length - line.TrimStart().Length) / 2;
				GameObject o = new GameObject(words[0]);
				foreach (string type in words.Skip(1)) {
					o.AddComponent(typeof(Object).Assembly.GetTypes().First(t => t.Name == type));
				}
				o.transform.SetParent(level > 0 ? levels[level - 1] : null, false);
				levels[level] = o.transform;
			}
			Engine.building--;
			// an asset is not in the scene
			Engine.objects.RemoveAll(o => o.transform.root == levels[0]);
			return levels[0].gameObject as T;
		}
	}

	public static class Debug {
		public static void Log(object _message) => Console.WriteLine(_message);
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string _header) { }
	}

	public class HideInInspector : Attribute { }

	public class TextAreaAttribute : Attribute {
		public TextAreaAttribute(int _minLines, int _maxLines) { }
	}

}

namespace UnityEngine.SceneManagement {

	public static class SceneManager {
		// how the host builds each scene
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		/// <summary>
		/// Loading happens at once here, while Unity completes LoadScene in the next frame.
		/// </summary>
		public static void LoadScene(string _name) {
			foreach (GameObject o in Engine.objects.Where(o => !o.transform.root.gameObject.kept).ToList()) {
				Object.Destroy(o);
			}
			Engine.Build(scenes[_name]);
		}
	}

}
