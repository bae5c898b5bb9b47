// Stand-in for the Unity engine: the player loop that loads scenes and plays frames for the scripts.
// It does plainly what the Unity player does for them: Start, Update, coroutines, Invoke, 2D trigger
// boxes, Destroy and scene loads. No physics beyond trigger boxes, and nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Plays frames of a fixed Time.deltaTime: Start once before a behaviour's first Update, Update,
	/// coroutines and due invokes, then trigger enters, then the objects destroyed in the frame go.
	/// </summary>
	public static class Player
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public string method;
			public float wake;
			public int frame;
		}

		/// <summary>
		/// Builders of the scenes, by the names that Application.LoadLevel takes.
		/// </summary>
		public static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
		internal static readonly List<GameObject> objects = new List<GameObject>(), destroyed = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>(), invokes = new List<Routine>();
		internal static string nextLevel;
		internal static float time;
		static int frame;
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>
		/// Takes an object, with its children, out of the scene, so that it only serves as a prefab.
		/// </summary>
		public static GameObject Prefab(GameObject prefab)
		{
			objects.Remove(prefab);

			foreach(Transform child in prefab.transform)
				Prefab(child.gameObject);

			return prefab;
		}

		public static void Play(int frames)
		{
			for(int i = 0; i < frames; i++)
				Frame();
		}

		static void Frame()
		{
			if(nextLevel != null)
			{
				objects.Clear();
				routines.Clear();
				invokes.Clear();
				Application.loadedLevelName = nextLevel;
				nextLevel = null;
				scenes[Application.loadedLevelName]();
			}

			frame++;
			time += Time.deltaTime;
			Input.NextFrame();
			var behaviours = Object.FindObjectsOfType<MonoBehaviour>();

			foreach(var behaviour in behaviours.Where(b => !b.started))
			{
				behaviour.started = true;
				Call(behaviour, "Start");
			}

			foreach(var behaviour in behaviours)
				Call(behaviour, "Update");

			foreach(var routine in routines.ToList())
			{
				if(routine.frame < frame && routine.wake <= time)
					Resume(routine);
			}

			foreach(var invoke in invokes.ToList())
			{
				if(invoke.wake <= time)
				{
					invokes.Remove(invoke);
					Call(invoke.owner, invoke.method);
				}
			}

			Trigger();

			foreach(var gameObject in destroyed)
				Remove(gameObject);

			destroyed.Clear();
		}

		/// <summary>
		/// Runs a coroutine to its next yield; null waits a frame, WaitForSeconds its time.
		/// </summary>
		internal static void Resume(Routine routine)
		{
			routine.frame = frame;

			if(!routine.steps.MoveNext())
			{
				routines.Remove(routine);
				return;
			}

			if(!routines.Contains(routine))
				routines.Add(routine);

			var wait = routine.steps.Current as WaitForSeconds;
			routine.wake = wait == null ? 0 : time + wait.seconds;
		}

		/// <summary>
		/// Sends OnTriggerEnter2D to both objects of each pair of active boxes that began to overlap.
		/// </summary>
		static void Trigger()
		{
			var colliders = Object.FindObjectsOfType<Collider2D>();
			var overlapping = new HashSet<(Collider2D, Collider2D)>();

			for(int i = 0; i < colliders.Length; i++)
			{
				for(int j = i + 1; j < colliders.Length; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					Vector3 p = a.transform.position, q = b.transform.position;

					if(System.Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && System.Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y)
					{
						overlapping.Add((a, b));

						if(!touching.Contains((a, b)))
						{
							Send(a, b);
							Send(b, a);
						}
					}
				}
			}

			touching = overlapping;
		}

		static void Send(Collider2D receiver, Collider2D other)
		{
			foreach(var behaviour in receiver.gameObject.components.OfType<MonoBehaviour>().ToList())
				Call(behaviour, "OnTriggerEnter2D", other);
		}

		static void Remove(GameObject gameObject)
		{
			objects.Remove(gameObject);
			routines.RemoveAll(r => r.owner.gameObject == gameObject);
			invokes.RemoveAll(r => r.owner.gameObject == gameObject);

			foreach(Transform child in gameObject.transform)
				Remove(child.gameObject);
		}

		/// <summary>
		/// Calls a script's method by name, private ones too, if it has one.
		/// </summary>
		static void Call(MonoBehaviour behaviour, string method, params object[] args)
		{
			behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
		}
	}
}
