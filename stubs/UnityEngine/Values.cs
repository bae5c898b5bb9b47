// Stand-in for the Unity engine: the values and static services that src/ and the start call.

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		/// <summary>
		/// Moves current toward target by at most maxDistanceDelta, stopping on the target.
		/// </summary>
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			var step = target - current;
			var distance = (float)System.Math.Sqrt(step.x * step.x + step.y * step.y + step.z * step.z);

			if(distance <= maxDistanceDelta)
				return target;

			var scale = maxDistanceDelta / distance;
			return current + new Vector3(step.x * scale, step.y * scale, step.z * scale);
		}
	}

	/// <summary>
	/// A rotation kept as its Euler angles.
	/// </summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler(float x, float y, float z)
		{
			return new Quaternion { eulerAngles = new Vector3(x, y, z) };
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return new Quaternion { eulerAngles = euler };
		}
	}

	public struct Bounds
	{
		public Vector3 min, max;

		public Bounds(Vector3 center, Vector3 size)
		{
			var half = new Vector3(size.x / 2, size.y / 2, size.z / 2);
			min = center - half;
			max = center + half;
		}
	}

	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	/// <summary>
	/// Straight lines between keys; outside them the end values hold.
	/// </summary>
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public float Evaluate(float time)
		{
			if(time <= keys[0].time)
				return keys[0].value;

			for(int i = 1; i < keys.Length; i++)
			{
				if(time < keys[i].time)
				{
					var from = keys[i - 1];
					return Mathf.Lerp(from.value, keys[i].value, (time - from.time) / (keys[i].time - from.time));
				}
			}

			return keys[keys.Length - 1].value;
		}
	}

	public static class Mathf
	{
		/// <summary>
		/// Interpolates from a to b, with t clamped to 0..1.
		/// </summary>
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp(t, 0, 1);
		}

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}
	}

	/// <summary>
	/// One seeded generator, so a run can be repeated.
	/// </summary>
	public static class Random
	{
		static readonly System.Random generator = new System.Random(1);

		/// <summary>
		/// A whole number from min up to max, leaving max out.
		/// </summary>
		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}
	}

	public static class Time
	{
		public static readonly float deltaTime = 1 / 60f;
	}

	public static class Screen
	{
		public static readonly int width = 800;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	/// <summary>
	/// The mouse, set by whoever plays the frames; a button's down and up hold for one frame.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static bool down, up, nextDown, nextUp;

		public static bool GetMouseButtonDown(int button)
		{
			return down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return up;
		}

		/// <summary>
		/// The button goes down at x in the next frame.
		/// </summary>
		public static void Press(float x)
		{
			mousePosition = new Vector3(x, 0, 0);
			nextDown = true;
		}

		/// <summary>
		/// The button comes up in the next frame.
		/// </summary>
		public static void Release()
		{
			nextUp = true;
		}

		internal static void NextFrame()
		{
			down = nextDown;
			up = nextUp;
			nextDown = nextUp = false;
		}
	}

	public static class Application
	{
		public static string loadedLevelName;

		/// <summary>
		/// At the next frame the scene goes and the one registered under this name is built.
		/// </summary>
		public static void LoadLevel(string name)
		{
			Player.nextLevel = name;
		}
	}
}
