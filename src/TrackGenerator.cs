/*
 * Builds the scrolling track one horizontal line at a time. gridPosition holds the x lanes in use,
 * and each line gets a tile per lane, along with occasional split pieces that widen the lanes,
 * obstacles, a wagon, and end pieces on lanes the train left. Engine reports lane changes through
 * TrainMoved, Movable calls LineDestroyed to replace lines that scroll off, and Update runs the
 * split timer and recycles two ground rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackGenerator : MonoBehaviour
{
	/// <summary>
	/// Static so Engine can shrink it; Start resets it because statics persist across reloads.
	/// </summary>
	public static float initialInterval = 2.5f;
	private int trainGridPos, _tilesUntilObstacle;
	public int tilesUntilObstacle = 2;
	private float splitTrackInterval = 2;
	public float startingInterval = 5;
	private GameObject lastLine;
	/*
	*  0 - Vertical
	*  1 - 2Split
	*  2 - 3Split
	*/
	private int trackType;
	/// <summary>
	/// The obstacle-free lane, reused later as the wagon's lane.
	/// </summary>
	private int safeOne;
	private List<int> gridPosition = new List<int>();
	private List<int> stopPosition = new List<int>();
	
	public PoolManager verticalTrackPool, twoSplitTrackPool, threeSplitTrackPool, endTrackPool;
	private PoolManager[] trackPoolTypes;
	
	public GameObject wagon;
	public GameObject[] Obstacles;
	public PoolManager obstaclePool;
	
	public PoolManager vTrackPool;
	public Engine engine;

	#region Grounds
	public GameObject groundObject;
	public Sprite groundSprite;

	List<GameObject> currentGround, lastGround;

	#endregion

	// Use this for initialization
	void Start()
	{
		if (GameObject.Find("Fader") != null)
		{
			GameObject.Find("Fader").GetComponent<Fader>().FadeIn();
		}
        
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		gridPosition.Add(0);
		Movable.globalSpeed = 5;
		initialInterval = 2.5f;
		trackPoolTypes = new PoolManager[3];

		trackPoolTypes[0] = verticalTrackPool;
		trackPoolTypes[1] = twoSplitTrackPool;
		trackPoolTypes[2] = threeSplitTrackPool;

		GenerateStartingLines();

		currentGround = new List<GameObject>();
		lastGround = new List<GameObject>();
		
		GenerateStartingGrounds(2.0f, ref currentGround);
		GenerateStartingGrounds(10.0f, ref lastGround);
	}
	
	private void GenerateStartingLines()
	{
		var height = -Camera.main.orthographicSize;
		
		// Steps height from -size to size+1, so an orthographicSize of 5 gives 12 starting lines.
		for(float i = -height; height <= i + 1; height++)
		{
			GenerateNewLine();
		}
	}

	#region Ground
	private void GenerateStartingGrounds(float height, ref List<GameObject> tempGroundList)
	{
		var width = groundSprite.bounds.max.x - groundSprite.bounds.min.x;
		var leftBound = -Camera.main.orthographicSize - 2 + Camera.main.transform.position.x;
		var rightBound = Camera.main.orthographicSize + 2 + Camera.main.transform.position.x;

		while(leftBound <= rightBound)
		{
			GameObject go = Instantiate(groundObject) as GameObject;
			go.transform.localPosition = new Vector3(leftBound, height, 0);
			tempGroundList.Add(go);
			leftBound += width;
		}
	}
	
	private void RecycleGrounds(float height)
	{
		var tempList = new List<GameObject>();
		var width = groundSprite.bounds.max.x - groundSprite.bounds.min.x;
		var leftBound = -Camera.main.orthographicSize - 2 + Camera.main.transform.position.x;
		var rightBound = Camera.main.orthographicSize + 2 + Camera.main.transform.position.x;
		
		int index = 0;
		
		while(leftBound <= rightBound)
		{
			// Moves the scrolled-off row's tiles to the new height, then swaps the lists so the
			// other row becomes the lower one.
			var tempObj = currentGround[index++];
			tempObj.transform.localPosition = new Vector3(leftBound, height, 0);
			tempList.Add(tempObj);
			leftBound += width;
		}
		
		currentGround = lastGround;
		lastGround = tempList;
	}

	#endregion
	
	private void GenerateNewLine()
	{
		PoolManager chosenPool = verticalTrackPool;
		bool split = false;
		
		// When the split timer runs out, this line takes a two- or three-way split (Random.Range
		// excludes 3), and the obstacle countdown restarts.
		if(splitTrackInterval <= 0)
		{
			splitTrackInterval = initialInterval;
			trackType = Random.Range(1, 3);
			chosenPool = trackPoolTypes[trackType];
			
			split = true;
			_tilesUntilObstacle = tilesUntilObstacle;
		}

		var newLine = new GameObject("Track Line", new System.Type[]{typeof(Movable)});
		newLine.GetComponent<Movable>().lastLine = lastLine;
		newLine.GetComponent<Movable>().trackGenerator = this;
		newLine.GetComponent<Movable>().offset = new Vector3(0, split ? 2 : 1, 0);
		
		if(!split)
		{
			_tilesUntilObstacle--;
			
			// On the tilesUntilObstacle-th plain line after a split, every lane except one random
			// safe lane gets an obstacle, e.g. lanes {-1,1} with 1 safe place an obstacle only at
			// -1.
			if(_tilesUntilObstacle == 0)
			{
				safeOne = gridPosition[Random.Range(0, gridPosition.Count)];
				
				foreach(var position in gridPosition)
				{
					if(safeOne != position)
					{
						var child = obstaclePool.GetObject();
						child.transform.parent = newLine.transform;
						child.transform.localPosition = new Vector3(position, 0, 0);
					}
				}
			}
			
			// Three plain lines after the obstacle line, a wagon goes one unit up in the safe
			// lane, but only if the engine has chained more than three successes.
			if(_tilesUntilObstacle == -3 && engine.chainedSuccess > 3)
			{
				wagon.SetActive(true);
				wagon.transform.parent = newLine.transform;
				wagon.transform.localPosition = new Vector3(safeOne, 1, 0);
				engine.chainedSuccess = 0;
			}
		}


		// Lanes queued by TrainMoved get end pieces on this line, and then the queue empties.
		foreach(var position in stopPosition)
		{
			var child = endTrackPool.GetObject();
			child.transform.parent = newLine.transform;
			child.transform.localPosition = new Vector3(position, 0, 0);
		}
		
		stopPosition.Clear();

		foreach(var position in gridPosition)
		{
			var child = chosenPool.GetObject();
			child.transform.parent = newLine.transform;
			child.transform.localPosition = new Vector3(position, split ? -0.5f : 0, 0);
		}

		lastLine = newLine;

		// Lanes change only after this line's tiles are placed. A two-way split swaps the train's
		// lane for both neighbours, and a three-way split keeps it and adds them, e.g. with the
		// train at 0, {-1,1} or {0,1,-1}.
		if(trackType == 1)
		{
			gridPosition.Remove(trainGridPos);

			if(gridPosition.Contains(trainGridPos + 1) == false)
			   gridPosition.Add(trainGridPos + 1);

			if(gridPosition.Contains(trainGridPos - 1) == false)
			   gridPosition.Add(trainGridPos - 1);
		}
		
		if(trackType == 2)
		{
			if(gridPosition.Contains(trainGridPos) == false)
			   gridPosition.Add(trainGridPos);

			if(gridPosition.Contains(trainGridPos + 1) == false)
			   gridPosition.Add(trainGridPos + 1);
			
			if(gridPosition.Contains(trainGridPos - 1) == false)
			   gridPosition.Add(trainGridPos - 1);
		}
		
		trackType = 0;
    }

	/// <summary>
	/// Queues every other lane once for an end piece and leaves only the train's lane, e.g. lanes
	/// {-1,1} and a move of -1 from 0 put the train at -1 and queue 1.
	/// </summary>
	public void TrainMoved(int dir)
	{
		trainGridPos += dir;

		foreach(var position in gridPosition)
		{
			if(position != trainGridPos &&
			   stopPosition.Contains(position) == false)
			{
				stopPosition.Add(position);
			}
		}

		gridPosition.Clear();
		gridPosition.Add(trainGridPos);
	}

	public void LineDestroyed()
	{
		GenerateNewLine();
	}

	#region Generator Loop
	/*
	*	This function controls the whole generation
	*	loop. It has two level of intervals:
	*		- The first determines how much time will pass
	*		  until next track line without any split
	*
	*		- The second creates split and uses that to
	*		  create obstacles and crap
	*/
	void Update()
	{
		if(startingInterval >= 0)
			startingInterval -= Time.deltaTime;
		
		// Splits start counting down only after startingInterval (5 s by default) has passed.
		if(startingInterval <= 0)
			splitTrackInterval -= Time.deltaTime;

		// When the lower ground row drops 3 units below the view, it is moved up by two tile
		// heights.
		if (currentGround != null && currentGround[0].transform.position.y < -Camera.main.orthographicSize - 3)
		{
			var tileHeight = groundSprite.bounds.max.y - groundSprite.bounds.min.y;
			RecycleGrounds(currentGround[0].transform.position.y + 2 * tileHeight);
		}
	}
	#endregion
}
