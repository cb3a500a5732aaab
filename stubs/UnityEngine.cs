// Stand-in for the Unity engine: the members that src/ and example/ call, with a scene, a frame loop
// and a build list (Engine) that the host fills in code. No rendering, physics or sound device.
using System.Globalization;
using System.Numerics;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// Copies the prefab with its children and components; references inside it point at the copies.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Copy(original as GameObject ?? ((Component)(Object)original).gameObject, copies);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach(Component component in copies.Values.OfType<Component>())
			{
				foreach(FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if(field.GetValue(component) is Object value && copies.TryGetValue(value, out Object mapped))
					{
						field.SetValue(component, mapped);
					}
				}
			}
			foreach(Component component in copies.Values.OfType<Component>())
			{
				Engine.Call(component, "Awake");
			}
			return (T)copies[original];
		}

		static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag };
			copy.SetActive(source.activeSelf);
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			copy.transform.position = source.transform.position;
			copy.transform.rotation = source.transform.rotation;
			foreach(Component component in source.GetComponents<Component>().Where(c => c is not Transform))
			{
				copies[component] = copy.Add((Component)component.MemberwiseClone());
			}
			foreach(Transform child in source.transform.children)
			{
				Copy(child.gameObject, copies).transform.parent = copy.transform;
			}
			return copy;
		}

		// The object goes with its children at the end of the frame.
		public static void Destroy(Object obj)
		{
			Engine.Doomed.Add((GameObject)obj);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = Add(new Transform());
			Engine.Roots.Add(this);
		}

		public bool activeSelf => active;
		public void SetActive(bool value) => active = value;
		public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			T component = Add(new T());
			Engine.Call(component, "Awake");
			return component;
		}

		internal T Add<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public void SendMessage(string methodName)
		{
			foreach(MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
			{
				Engine.Call(behaviour, methodName);
			}
		}

		public static GameObject FindWithTag(string tag) => Engine.Active().FirstOrDefault(g => g.tag == tag);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.Identity;
		public readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value.children.Add(this);
				Engine.Roots.Remove(gameObject);
			}
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
	}

	// No clip art: each clip plays for one fixed short time.
	public class Animation : Component
	{
		const float ClipLength = 1;
		string clip;
		float end;

		public bool isPlaying => clip != null && Time.time < end;
		public bool IsPlaying(string name) => isPlaying && clip == name;

		public void Play(string name)
		{
			clip = name;
			end = Time.time + ClipLength;
		}

		public void CrossFade(string name)
		{
			if(!IsPlaying(name))
			{
				Play(name);
			}
		}
	}

	public class AudioClip : Object
	{
	}

	// No sound device: a clip is played by printing its name.
	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("sound: " + clip.name);
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) => Held.Contains(key);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	// Values are kept in a text file, a key and a value a line; PLAYERPREFS names another file.
	public static class PlayerPrefs
	{
		static readonly string file = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";
		static readonly Dictionary<string, float> values = File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture))
			: new Dictionary<string, float>();

		public static float GetFloat(string key, float defaultValue) => values.GetValueOrDefault(key, defaultValue);

		public static void SetFloat(string key, float value)
		{
			values[key] = value;
			File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value.ToString("R", CultureInfo.InvariantCulture)));
		}
	}

	public static class Application
	{
		public static void LoadLevel(int index) => Engine.Level = index;
	}

	// The host's part of the stand-in: the scene's root objects, the frame loop and the build list.
	public static class Engine
	{
		public static readonly List<GameObject> Roots = new List<GameObject>();
		public static Action<int> BuildLevel;
		internal static readonly List<GameObject> Doomed = new List<GameObject>();
		internal static int? Level;

		// The objects active in the hierarchy, parents before their children.
		public static List<GameObject> Active() => Roots.SelectMany(Tree).ToList();

		static IEnumerable<GameObject> Tree(GameObject go) => go.activeSelf
			? go.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(go)
			: Enumerable.Empty<GameObject>();

		internal static void Call(Component component, string method)
		{
			component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
		}

		// One frame: Start where it has not run yet, Update, then the destroyed objects go and a loaded level comes in.
		// Says whether a level was loaded.
		public static bool Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			List<MonoBehaviour> behaviours = Active().SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
			foreach(MonoBehaviour behaviour in behaviours.Where(b => !b.started))
			{
				behaviour.started = true;
				Call(behaviour, "Start");
			}
			foreach(MonoBehaviour behaviour in behaviours)
			{
				Call(behaviour, "Update");
			}
			foreach(GameObject go in Doomed)
			{
				Roots.Remove(go);
				go.transform.parent?.children.Remove(go.transform);
			}
			Doomed.Clear();
			if(Level == null)
			{
				return false;
			}
			Roots.Clear();
			BuildLevel(Level.Value);
			Level = null;
			return true;
		}
	}
}
