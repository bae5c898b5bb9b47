// Stand-in for the Unity engine: the components and assets that src/ and the start use. Nothing is
// drawn or animated; they hold the values the scripts set, and the speaker prints what it plays.

namespace UnityEngine
{
	public class Camera : Component
	{
		public float orthographicSize;

		/// <summary>
		/// The first camera of the scene.
		/// </summary>
		public static Camera main
		{
			get { var cameras = FindObjectsOfType<Camera>(); return cameras.Length > 0 ? cameras[0] : null; }
		}
	}

	public class Animator : Component
	{
		/// <summary>
		/// The last trigger set, since nothing is animated.
		/// </summary>
		public string trigger;

		public void SetTrigger(string name)
		{
			trigger = name;
		}
	}

	public class Renderer : Component
	{
		public string sortingLayerName;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class ParticleSystem : Component
	{
	}

	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip)
		{
			System.Console.WriteLine("sound: " + clip.name);
		}
	}

	/// <summary>
	/// A trigger box of this size around its object's position (x and y).
	/// </summary>
	public class Collider2D : Component
	{
		public Vector3 size = new Vector3(1, 1, 0);
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
	}

	public class Sprite : Object
	{
		public Bounds bounds;
	}

	public class AudioClip : Object
	{
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}

namespace UnityEngine.SocialPlatforms
{
}
