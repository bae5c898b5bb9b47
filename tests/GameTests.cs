/*
 * Plays the game's scenes frame by frame through xUnit facts and checks what each feature of the
 * game does. Open builds a scene with one frame and returns a component. The facts then use Line,
 * Pieces and Label to read the track and labels, Put to place pieces as the generator would, and
 * PlayUntil to step frames until a condition holds. The player's object lists,
 * Movable.globalSpeed, the generator's interval and the seeded random generator are static and
 * shared, so facts run one at a time and rely on the scene load to reset what they change.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's statics are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each thing the game does, played through the scenes as the start builds them, then
/// the rules those rest on.
/// </summary>
public class GameTests
{
	static T Open<T>(string scene) where T : Component
	{
		// Registering each time keeps the builders present whichever fact runs first.
		Program.Register();
		Application.LoadLevel(scene);
		// This frame clears the previous fact's objects, routines and invokes, builds the scene
		// and runs Start once.
		Player.Play(1);
		return Find<T>();
	}

	static T Find<T>() where T : Component
	{
		// Throws if no active object has a T.
		return Object.FindObjectsOfType<T>()[0];
	}

	static Transform Line(int index)
	{
		var lines = Object.FindObjectsOfType<Movable>();
		// Player.objects keeps creation order, so index -1 is the most recently created active
		// line.
		return lines[index < 0 ? lines.Length + index : index].transform;
	}

	static string Pieces(Transform line)
	{
		// For example "DeadEnd 0, Vertical -1": each child's name and local x.
		return string.Join(", ", line.Cast<Transform>().Select(p => p.name + " " + p.localPosition.x));
	}

	static string Label(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	/// <summary>
	/// Takes a piece from the scene's pool and puts it on a line, as the generator does.
	/// </summary>
	static void Put(PoolManager pool, Transform line, float x)
	{
		var piece = pool.GetObject();
		// Setting the parent keeps the world position, so the local position is set afterwards to
		// put the piece at column x on that line.
		piece.transform.parent = line;
		piece.transform.localPosition = new Vector3(x, 0, 0);
	}

	static int PlayUntil(System.Func<bool> done)
	{
		int frames = 0;

		// Caps at 900 frames, 15 seconds at 1/60 s a frame; the assert fails if the cap is reached
		// first, otherwise the number of frames played is returned.
		for(; frames < 900 && !done(); frames++)
			Player.Play(1);

		Assert.True(done());
		return frames;
	}

	static StringWriter Listen()
	{
		var speaker = new StringWriter();
		// Catches the "sound: " lines that AudioSource writes to the console.
		System.Console.SetOut(speaker);
		return speaker;
	}

	[Fact]
	public void MenuClickFadesOutThenLoadsMain()
	{
		// The first CanvasGroup in the menu is the fader's, as Menu has none.
		var fader = Open<CanvasGroup>("menu");
		Input.Release();
		// About one second of fading to opaque while the level stays the menu; the load comes
		// within the next 8 frames.
		Player.Play(62);
		Assert.Equal(1, fader.alpha);
		Assert.Equal("menu", Application.loadedLevelName);
		Player.Play(8);
		Assert.Equal("main", Application.loadedLevelName);
	}

	[Fact]
	public void MainFadesInLaysTrackAndGroundAndShowsTheTutorial()
	{
		// Zeroing these shows that opening the main scene sets them back to 5 and 2.5.
		Movable.globalSpeed = 0;
		TrackGenerator.initialInterval = 0;
		Open<TrackGenerator>("main");
		Assert.Equal(5, Movable.globalSpeed);
		Assert.Equal(2.5f, TrackGenerator.initialInterval);
		Assert.Equal(12, Object.FindObjectsOfType<Movable>().Length);
		// Two rows of two ground tiles, 8 units apart.
		Assert.Equal("2 2 10 10", string.Join(" ", Object.FindObjectsOfType<GroundMovement>().Select(g => g.transform.position.y)));
		var tutorial = GameObject.Find("Tutorial").GetComponent<CanvasGroup>();
		Player.Play(62);
		Assert.Equal(0, GameObject.Find("Fader").GetComponent<CanvasGroup>().alpha);
		Player.Play(170);
		Assert.Equal(1, tutorial.alpha);
		Player.Play(80);
		Assert.Equal(0, tutorial.alpha);
	}

	[Fact]
	public void LinesScrollAndAreRemadeFromThePools()
	{
		Open<TrackGenerator>("main");
		Player.Play(1);
		var first = Line(0);
		var piece = first.GetChild(0).gameObject;
		var y = first.position.y;
		Player.Play(1);
		// One frame moves a line down by 5 / 60, about 0.083.
		Assert.Equal(y - Movable.globalSpeed * Time.deltaTime, first.position.y, 4);

		// A line that goes hides and unparents its pieces; the line count stays 12, so a new line
		// replaces each one removed.
		PlayUntil(() => !piece.activeSelf);
		Assert.Null(piece.transform.parent);
		Assert.Equal(12, Object.FindObjectsOfType<Movable>().Length);
		PlayUntil(() => piece.activeSelf);
		Assert.Same(Line(-1), piece.transform.parent);
	}

	[Fact]
	public void GroundScrollsAndTheLowerRowMovesOnTop()
	{
		Open<TrackGenerator>("main");
		var tiles = Object.FindObjectsOfType<GroundMovement>();
		var lower = tiles[0].transform;
		Player.Play(2);
		Assert.True(lower.position.y < 2);
		PlayUntil(() => lower.position.y > 5);
		Assert.Equal(tiles[2].transform.position.y + 8, lower.position.y, 3);
	}

	[Fact]
	public void SplitsThenDeadEndsObstaclesAndAWagon()
	{
		var generator = Open<TrackGenerator>("main");
		var frames = PlayUntil(() => Pieces(Line(-1)).Contains("Split"));
		// No split shows up in roughly the first seven seconds.
		Assert.InRange(frames, 418, 440);
		// A two-way split opens columns -1 and 1; a three-way split opens -1, 0 and 1.
		var open = Pieces(Line(-1)).StartsWith("TwoSplit") ? new[] { 1, -1 } : new[] { 0, 1, -1 };

		generator.LineDestroyed();
		generator.LineDestroyed();
		var blocked = Line(-1).Cast<Transform>().Where(p => p.name == "Obstacle").Select(p => (int)p.localPosition.x);
		// Obstacles block all but one open column; Single fails if more than one stays free.
		var safe = open.Except(blocked).Single();
		Assert.Equal(open.Length - 1, blocked.Count());

		var engine = Find<Engine>();
		// With four successes in a row, the wagon comes on a following line in the free column and
		// the count resets to 0.
		engine.chainedSuccess = 4;
		generator.LineDestroyed();
		generator.LineDestroyed();
		generator.LineDestroyed();
		Assert.True(generator.wagon.activeSelf);
		Assert.Same(Line(-1), generator.wagon.transform.parent);
		Assert.Equal(new Vector3(safe, 1, 0), generator.wagon.transform.localPosition);
		Assert.Equal(0, engine.chainedSuccess);

		generator.TrainMoved(safe);
		generator.LineDestroyed();
		var left = string.Join(", ", open.Where(x => x != safe).Select(x => "DeadEnd " + x));
		// After the train takes the free column, the other open columns end in dead ends and the
		// free column goes on straight.
		Assert.Equal(left + ", Vertical " + safe, Pieces(Line(-1)));
	}

	[Fact]
	public void HoldingTheRightHalfLeansRightAndLettingGoReturns()
	{
		var engine = Open<Engine>("main");
		var target = GameObject.Find("Camera Target").transform;
		// x 600 is on the right half of the 800-wide screen.
		Input.Press(Screen.width * 3 / 4);
		Player.Play(16);
		Assert.Equal("LeanRight", engine.GetComponent<Animator>().trigger);
		Assert.Equal(-engine.maxRotation, engine.transform.rotation.eulerAngles.y);
		Assert.Equal(0.5f, target.position.x);

		Input.Release();
		Player.Play(16);
		Assert.Equal("Idle", engine.GetComponent<Animator>().trigger);
		Assert.Equal(0, engine.transform.rotation.eulerAngles.y, 4);
		Assert.Equal(0, target.position.x);
	}

	[Fact]
	public void PassingAPieceScoresSpeedsUpAndLeaningLeftMovesAColumn()
	{
		var engine = Open<Engine>("main");
		var score = GameObject.Find("Score").transform;
		Input.Press(Screen.width / 4);
		PlayUntil(() => engine.chainedSuccess == 1);
		Assert.Equal("1", Label("Score"));
		Assert.Equal(5.1f, Movable.globalSpeed, 4);
		// One scored piece raises speed from 5 to 5.1 and lowers the interval from 2.5 to 2.42.
		Assert.Equal(2.42f, TrackGenerator.initialInterval, 4);
		engine.trackGenerator.LineDestroyed();
		// Leaning left moves the open column to -1 and ends column 0.
		Assert.Equal("DeadEnd 0, Vertical -1", Pieces(Line(-1)));

		Player.Play(5);
		Assert.True(score.localScale.x > 1);
		Input.Release();
		Player.Play(30);
		Assert.Equal(-1, engine.transform.position.x, 4);
		Assert.Equal(-1, GameObject.Find("Camera Target").transform.position.x, 4);
	}

	[Fact]
	public void ObstacleCostsALifeAndTheLastOneCrashes()
	{
		var engine = Open<Engine>("main");
		var generator = engine.trackGenerator;
		generator.wagon.SetActive(true);
		// The wagon on the first line adds a life, and obstacles in column 0 on the next two lines
		// each take one: 1 to 2, then 1, then 0.
		generator.wagon.transform.parent = Line(0);
		generator.wagon.transform.localPosition = new Vector3(0, 0, 0);
		Put(generator.obstaclePool, Line(1), 0);
		Put(generator.obstaclePool, Line(2), 0);
		var speaker = Listen();

		PlayUntil(() => Label("Lives") == "2");
		PlayUntil(() => Label("Lives") == "1");
		// Only the first obstacle's squeak plays; the crash comes with the last life.
		Assert.Equal("sound: squeak", speaker.ToString().Trim());
		Assert.Equal(0, engine.chainedSuccess);
		Player.Play(3);
		Assert.True(Camera.main.transform.position.x > 0);

		PlayUntil(() => Label("Lives") == "0");
		Assert.EndsWith("sound: crash", speaker.ToString().Trim());
		Assert.Same(engine.deadSprite, engine.GetComponent<SpriteRenderer>().sprite);
	}

	[Fact]
	public void WagonAddsALifeAndIsHiddenForReuse()
	{
		var wagon = Open<TrackGenerator>("main").wagon;
		wagon.SetActive(true);
		wagon.transform.parent = Line(0);
		wagon.transform.localPosition = new Vector3(0, 1, 0);
		PlayUntil(() => !wagon.activeSelf);
		Assert.Equal("2", Label("Lives"));
		Assert.Null(wagon.transform.parent);
	}

	[Fact]
	public void DeadEndCrashesRaisesATombstoneAndRestarts()
	{
		var engine = Open<Engine>("main");
		Put(engine.trackGenerator.endTrackPool, Line(0), 0);
		var speaker = Listen();
		PlayUntil(() => engine.GetComponent<SpriteRenderer>().sprite == engine.deadSprite);
		Assert.Equal("sound: crash", speaker.ToString().Trim());
		Assert.True(engine.dyingEffect.activeSelf);
		// After a crash, no engineSide child stays active.
		Assert.DoesNotContain(engine.transform.Cast<Transform>(), c => c.name.StartsWith("engineSide") && c.gameObject.activeSelf);

		Player.Play(3);
		Assert.Equal(20, engine.dyingEffect.GetComponent<Renderer>().sortingOrder);
		Assert.NotEqual(0, Camera.main.transform.position.x);
		var speed = Movable.globalSpeed;
		Player.Play(30);
		// Speed eases down over time instead of dropping to zero at once.
		Assert.InRange(Movable.globalSpeed, 0.1f, speed - 0.1f);

		PlayUntil(() => Movable.globalSpeed <= 0);
		Player.Play(62);
		var tombStone = engine.transform.Cast<Transform>().Single(c => c.name.StartsWith("TombStone"));
		Assert.True(tombStone.localScale.x > 2.4f);
		Assert.Contains(tombStone.GetComponent<SpriteRenderer>().sprite, tombStone.GetComponent<TombStoneManager>().tombStones);
		// A new Engine appears when the scene reloads, 115 to 125 frames after the tombstone
		// check.
		Assert.InRange(PlayUntil(() => Object.FindObjectsOfType<Engine>().Any(e => e != engine)), 115, 125);
		Assert.Equal(5, Movable.globalSpeed);
	}

	[Fact]
	public void CameraFollowsItsTargetAndShakesAlongItsCurve()
	{
		var follow = Open<CameraMovement>("main");
		follow.cameraTarget.Translate(1, 0, 0);
		Player.Play(60);
		// After one second the camera has covered half of the target's move of 1.
		Assert.Equal(0.5f, follow.transform.position.x, 2);

		follow.Shake(0.5f, 1);
		Player.Play(11);
		Assert.Equal(1.5f, follow.transform.position.x, 2);
		Player.Play(40);
		Assert.InRange(follow.transform.position.x, 0.5f, 0.6f);
	}

	[Fact]
	public void TwoWaySplitsSwapTheColumnForItsNeighboursAndThreeWaySplitsAddThem()
	{
		var generator = Open<TrackGenerator>("main");
		// Zeroing both intervals lets splits come on every line.
		generator.startingInterval = 0;
		TrackGenerator.initialInterval = 0;
		Player.Play(125);
		var kinds = new System.Collections.Generic.HashSet<string>();

		// Keeps laying lines, at most 40 times, until both split kinds have been seen.
		for(int i = 0; i < 40 && kinds.Count < 2; i++)
		{
			generator.TrainMoved(0);
			generator.LineDestroyed();
			var kind = Line(-1).Cast<Transform>().Single(p => p.name != "DeadEnd").name;
			generator.LineDestroyed();
			var open = Line(-1).Cast<Transform>().Where(p => p.name != "DeadEnd").Select(p => p.localPosition.x).OrderBy(x => x);
			Assert.Equal(kind == "TwoSplit" ? "-1 1" : "-1 0 1", string.Join(" ", open));
			kinds.Add(kind);
		}

		Assert.Equal(2, kinds.Count);
	}

	[Fact]
	public void SpeedStopsAtMaxSpeedAndTheSplitIntervalAtMinInterval()
	{
		var engine = Open<Engine>("main");
		// Starting at the limits shows that scoring does not push past them.
		Movable.globalSpeed = engine.maxSpeed;
		TrackGenerator.initialInterval = engine.minInterval;
		PlayUntil(() => engine.chainedSuccess == 1);
		Assert.Equal(engine.maxSpeed, Movable.globalSpeed);
		Assert.Equal(engine.minInterval, TrackGenerator.initialInterval);
	}
}
