/*
 * Builds the game's two scenes by hand in place of editor-made scenes, then drives them from
 * console input and prints a one-line state after each step. Main registers the scene builders,
 * asks for the menu and plays one frame so the menu is built. It then reads lines until input
 * ends: left or right presses the mouse on that half of the screen, up releases it, and a number
 * plays that many frames. The scene builders wire the objects together through public fields, and
 * Player.Prefab takes template objects out of the scene before pools copy them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: puts each scene's objects together as the Unity editor would, with blank placeholder
/// art, loads the menu and plays typed commands, printing what a player would see.
/// </summary>
public static class Program
{
	static void Main()
	{
		Register();
		// LoadLevel only records the name; the scene is built at the start of the next frame, so
		// one frame must be played before Print can find anything.
		Application.LoadLevel("menu");
		Player.Play(1);
		Print();
		string line;

		// ReadLine returns null at end of input, which ends the loop; the ?. keeps Trim from
		// running on null.
		while((line = System.Console.ReadLine()?.Trim()) != null)
		{
			int frames;

			// Press only queues the button for the next frame, so nothing happens until a number
			// is entered; with width 800, left presses at x 200 and right at x 600.
			if(line == "left" || line == "right")
				Input.Press(line == "left" ? Screen.width / 4 : Screen.width * 3 / 4);
			else if(line == "up")
				Input.Release();
			else if(int.TryParse(line, out frames))
				Player.Play(frames);
			else
			{
				System.Console.WriteLine("commands: left, right (the mouse goes down on that half), up, N (plays N frames)");
				// Skips Print so the help text is not followed by an unchanged state line.
				continue;
			}

			Print();
		}
	}

	static void Print()
	{
		// Find skips inactive and removed objects, so on the menu all three are null and print as
		// "-".
		var score = GameObject.Find("Score");
		var lives = GameObject.Find("Lives");
		var engine = GameObject.Find("Engine");
		System.Console.WriteLine("{0}  score {1}  lives {2}  speed {3:0.0}  engine x {4}", Application.loadedLevelName,
		                         score == null ? "-" : score.GetComponent<Text>().text,
		                         lives == null ? "-" : lives.GetComponent<Text>().text, Movable.globalSpeed,
		                         engine == null ? "-" : engine.transform.position.x.ToString("0.0"));
	}

	/// <summary>
	/// Each call sets the same two keys again, so calling it once per test, as the tests do, adds
	/// no duplicates.
	/// </summary>
	public static void Register()
	{
		Player.scenes["menu"] = MenuScene;
		Player.scenes["main"] = MainScene;
	}

	static void MenuScene()
	{
		new GameObject("Menu", typeof(MenuController));
		// The menu's fader starts clear, while the main scene's keeps the default alpha of 1, so
		// that scene opens opaque and fades in.
		new GameObject("Fader", typeof(CanvasGroup), typeof(Fader)).GetComponent<CanvasGroup>().alpha = 0;
	}

	static void MainScene()
	{
		var target = new GameObject("Camera Target");
		target.transform.position = new Vector3(0, 0, -10);
		var mainCamera = new GameObject("Main Camera", typeof(Camera), typeof(CameraMovement));
		mainCamera.transform.position = target.transform.position;
		mainCamera.GetComponent<Camera>().orthographicSize = 5;
		mainCamera.GetComponent<CameraMovement>().cameraTarget = target.transform;
		// Four values give keys at 0, 1/3, 2/3 and 1.
		mainCamera.GetComponent<CameraMovement>().shakeCurve = Curve(0, 1, -1, 0);

		new GameObject("Fader", typeof(CanvasGroup), typeof(Fader));
		new GameObject("Tutorial", typeof(CanvasGroup), typeof(Tutorial));

		var score = new GameObject("Score", typeof(Text), typeof(ScoreManager));
		score.GetComponent<Text>().text = "0";
		var lives = new GameObject("Lives", typeof(Text)).GetComponent<Text>();
		lives.text = "1";
		score.GetComponent<ScoreManager>().livesLabel = lives;

		var audio = new GameObject("Audio", typeof(AudioSource), typeof(AudioManager)).GetComponent<AudioManager>();
		audio.crash = new AudioClip { name = "crash" };
		audio.squeak = new AudioClip { name = "squeak" };

		var engineObject = new GameObject("Engine", typeof(SpriteRenderer), typeof(Animator), typeof(Collider2D), typeof(Engine));
		engineObject.GetComponent<SpriteRenderer>().sprite = Art("engine", 1);
		// Trigger boxes overlap when the centre distance on an axis is under half the summed
		// sizes, so this box reaches 0.1 to each side and 0.25 up and down.
		engineObject.GetComponent<Collider2D>().size = new Vector3(0.2f, 0.5f, 0);
		new GameObject("engineSideLeft").transform.parent = engineObject.transform;
		new GameObject("engineSideRight").transform.parent = engineObject.transform;
		var dyingEffect = new GameObject("Dying Effect", typeof(ParticleSystem), typeof(Renderer), typeof(PSSortingLayer));
		dyingEffect.transform.parent = engineObject.transform;
		// Inactive objects are skipped by FindObjectsOfType, so the effect plays no part until it
		// is switched on.
		dyingEffect.SetActive(false);

		var wagon = new GameObject("Wagon", typeof(Collider2D));
		wagon.SetActive(false);
		// Prefab takes the object and its children out of the scene list, so the template never
		// updates or collides; only copies made from it do.
		var tombStone = Player.Prefab(new GameObject("TombStone", typeof(SpriteRenderer), typeof(TombStoneManager)));
		tombStone.GetComponent<TombStoneManager>().tombStones = new[] { Art("cross", 1), Art("stone", 1) };
		var ground = Player.Prefab(new GameObject("Ground", typeof(SpriteRenderer), typeof(GroundMovement)));
		// The tests expect ground rows 8 units apart, the height given here.
		ground.GetComponent<SpriteRenderer>().sprite = Art("ground", 8);

		var generator = new GameObject("Track Generator", typeof(TrackGenerator)).GetComponent<TrackGenerator>();
		generator.verticalTrackPool = Pool("Vertical");
		generator.twoSplitTrackPool = Pool("TwoSplit");
		generator.threeSplitTrackPool = Pool("ThreeSplit");
		generator.endTrackPool = Pool("DeadEnd");
		generator.obstaclePool = Pool("Obstacle");
		generator.wagon = wagon;
		generator.groundObject = ground;
		generator.groundSprite = ground.GetComponent<SpriteRenderer>().sprite;

		var engine = engineObject.GetComponent<Engine>();
		// Keys at 0, 0.5 and 1.
		engine.slideCurve = Curve(0, 0.9f, 1);
		engine.rotationCurve = Curve(0, 4);
		engine.dyingCurve = Curve(1, 0);
		engine.trackGenerator = generator;
		engine.cameraTarget = target;
		engine.audioManager = audio;
		engine.deadSprite = Art("wreck", 1);
		engine.dyingEffect = dyingEffect;
		engine.scoreText = score;
		engine.tombStone = tombStone;
		// The generator and the engine each hold the other.
		generator.engine = engine;
	}

	/// <summary>
	/// A pool of a one-tile piece, named as Engine tells collisions apart.
	/// </summary>
	static PoolManager Pool(string piece)
	{
		var pool = new GameObject(piece + " Pool", typeof(PoolManager)).GetComponent<PoolManager>();
		// The piece name is the prefab's name, which pooled copies keep.
		pool.prefab = Player.Prefab(new GameObject(piece, typeof(Collider2D)));
		return pool;
	}

	/// <summary>
	/// A blank placeholder sprite of this size.
	/// </summary>
	static Sprite Art(string name, float size)
	{
		// Bounds centred on the origin: size 8 gives min y -4 and max y 4.
		return new Sprite { name = name, bounds = new Bounds(new Vector3(0, 0, 0), new Vector3(size, size, 0)) };
	}

	/// <summary>
	/// A curve through these values, spread evenly over 0..1.
	/// </summary>
	static AnimationCurve Curve(params float[] values)
	{
		// Needs at least two values so that Length - 1 is not zero; each call here passes two or
		// more.
		var keys = new Keyframe[values.Length];

		for(int i = 0; i < values.Length; i++)
			keys[i] = new Keyframe(i / (values.Length - 1f), values[i]);

		return new AnimationCurve(keys);
	}
}
