// Stand-in for the Unity engine: a plain replacement that lets the scripts in src/ compile and run.
// It holds only the objects, components and members that src/ and the start call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Base of everything the scene holds.
	/// </summary>
	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>
		/// Removes a game object, with its children, at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Player.destroyed.Add((GameObject)obj);
		}

		/// <summary>
		/// Copies a game object into the scene with its components (their fields) and its children.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			var copy = Copy((GameObject)original);
			copy.name += "(Clone)";
			return copy;
		}

		static GameObject Copy(GameObject original)
		{
			var copy = new GameObject(original.name);
			copy.activeSelf = original.activeSelf;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;

			foreach(var component in original.components.Skip(1))
			{
				var clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}

			foreach(Transform child in original.transform)
			{
				var childCopy = Copy(child.gameObject);
				childCopy.transform.parent = copy.transform;
				childCopy.transform.localPosition = child.localPosition;
			}

			return copy;
		}

		/// <summary>
		/// The components of type T on active objects of the scene.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return Player.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
		}
	}

	/// <summary>
	/// An object of the scene: a name, a transform and components.
	/// </summary>
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public bool activeSelf = true;
		public Transform transform;

		public GameObject(string name, params System.Type[] types)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Player.objects.Add(this);

			foreach(var type in types)
			{
				var component = (Component)System.Activator.CreateInstance(type);
				component.gameObject = this;
				components.Add(component);
			}
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		/// <summary>
		/// The first active object of the scene with this name, or null.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Player.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}
	}

	/// <summary>
	/// A part of a game object; its name is the object's.
	/// </summary>
	public class Component : Object
	{
		public GameObject gameObject;

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	/// <summary>
	/// A script: Start, Update and OnTriggerEnter2D are called by name, as the Unity player does.
	/// </summary>
	public class MonoBehaviour : Component
	{
		internal bool started;

		/// <summary>
		/// Runs the coroutine to its first yield now, and on from there in later frames.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Player.Resume(new Player.Routine { owner = this, steps = routine });
		}

		public void Invoke(string methodName, float time)
		{
			Player.invokes.Add(new Player.Routine { owner = this, method = methodName, wake = Player.time + time });
		}
	}

	/// <summary>
	/// Position, rotation and scale; the world position is the parent's plus the local one (a parent's
	/// rotation and scale are left out).
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Quaternion rotation
		{
			get { return localRotation; }
			set { localRotation = value; }
		}

		/// <summary>
		/// Setting the parent keeps the world position.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				var worldPosition = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = worldPosition;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void Translate(float x, float y, float z)
		{
			localPosition = localPosition + new Vector3(x, y, z);
		}

		public IEnumerator GetEnumerator()
		{
			return children.GetEnumerator();
		}
	}
}
