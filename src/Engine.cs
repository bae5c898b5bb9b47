/*
 * Drives the player's train. A press on the right or left half of the screen leans it that way,
 * and a release returns it to idle, with the tilt eased through a clamped 0–1 leaningTime. Each
 * trigger the train enters either scores and slides it one tile in the lean direction (reporting
 * the move to TrackGenerator), or costs or adds a life, or kills it. Death winds
 * Movable.globalSpeed down along dyingCurve, then grows a tombstone and reloads the scene.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;

public class Engine : MonoBehaviour
{
	private enum EngineState {LEANING_LEFT, LEANING_RIGHT, DYING, TOMBSTONE, IDLE};

	private EngineState currentState = EngineState.IDLE, lastState = EngineState.IDLE;

	private Animator animator;
	private Transform mTransform;

	public AnimationCurve slideCurve;
	public AnimationCurve rotationCurve;
	public AnimationCurve dyingCurve;

	public TrackGenerator trackGenerator;
	public GameObject cameraTarget;
	public AudioManager audioManager;

	public Sprite deadSprite;
	public GameObject dyingEffect;
	public GameObject scoreText;
	public GameObject tombStone;
	private GameObject tempTombStone;

	/// <summary>
	/// Starting at 1 means the first obstacle kills unless a wagon was collected before it.
	/// </summary>
	private int lives = 1;
	/// <summary>
	/// Counts consecutive scoring triggers; obstacles and wagons reset it, and TrackGenerator reads
	/// and resets it when placing a wagon.
	/// </summary>
	public int chainedSuccess;
	public float dyingTime, maxRotation = 25, maxSpeed = 15, minInterval = 1.5f;
	private float tombStoneTime, leaningTime;
	private float dyingSpeed;

	#region Unity Monobehavior Overrides
	// Use this for initialization
	void Start ()
	{
		animator = GetComponent<Animator>();
		transform.position = new Vector3(0, -Camera.main.orthographicSize + 1, -1);
		mTransform = GetComponent<Transform>();
	}

	private void RestartGame()
	{
		// The static speed is reset by hand because statics keep their value across a scene load.
		Movable.globalSpeed = 0;
		
		Destroy(gameObject);
		Application.LoadLevel("main");
	}
	
	// Update is called once per frame
	void Update()
	{
		if(currentState == EngineState.DYING)
		{
			if(Movable.globalSpeed > 0)
			{
				// The curve scales the speed held at the moment of death; once the speed is no
				// longer positive, the tombstone phase begins.
				Movable.globalSpeed = dyingCurve.Evaluate(dyingTime) * dyingSpeed;
				dyingTime += Time.deltaTime * 0.75f;
			}
			else
			{
				currentState = EngineState.TOMBSTONE;
				tempTombStone = Instantiate(tombStone) as GameObject;
				tempTombStone.transform.parent = transform;
				tempTombStone.transform.localPosition = new Vector3(0, 1, 0);
			}

			return;
		}
		else if(currentState == EngineState.TOMBSTONE)
		{
			if(tombStoneTime < 1)
			{
				// Grows the tombstone from 1x to 2.5x over one second.
				var scale = Mathf.Lerp(1, 2.5f, tombStoneTime);
				tempTombStone.transform.localScale = new Vector3(scale, scale, 1);
				tombStoneTime += Time.deltaTime;
			}
			else
			{
				Invoke("RestartGame", 2.0f);
			}

			return;
		}

		/*
		*	Mouse down = leaning right
		*   Mouse up = going to idle
		*/
		if(Input.GetMouseButtonDown(0))
		{
			if(Input.mousePosition.x > Screen.width / 2)
			{
				animator.SetTrigger("LeanRight");
				lastState = currentState;
				currentState = EngineState.LEANING_RIGHT;
				// Shifts the camera target half a unit toward the lean; the release branch below
				// shifts it back.
				cameraTarget.transform.Translate(0.5f, 0, 0);
			}
			else
			{
				animator.SetTrigger("LeanLeft");
				lastState = currentState;
				currentState = EngineState.LEANING_LEFT;
				cameraTarget.transform.Translate(-0.5f, 0, 0);
			}
		}

		if(Input.GetMouseButtonUp(0))
		{
			animator.SetTrigger("Idle");
			lastState = currentState;
			currentState = EngineState.IDLE;

			if(lastState == EngineState.LEANING_LEFT)
			{
				cameraTarget.transform.Translate(0.5f, 0, 0);
			}
			else if(lastState == EngineState.LEANING_RIGHT)
			{
				cameraTarget.transform.Translate(-0.5f, 0, 0);
			}
		}

		switch(currentState)
		{
			case EngineState.LEANING_LEFT:
			{
				mTransform.rotation = Quaternion.Euler(0, Mathf.Lerp(0, maxRotation, leaningTime), 0);
				leaningTime += Time.deltaTime * 4;
				break;
			}

			case EngineState.LEANING_RIGHT:
			{
				mTransform.rotation = Quaternion.Euler(0, Mathf.Lerp(0, -maxRotation, leaningTime), 0);
				leaningTime += Time.deltaTime * 4;
				break;
			}

			case EngineState.IDLE:
			{
				// Easing back reuses the side of the last lean while leaningTime counts down, e.g.
				// maxRotation 25 at leaningTime 0.5 gives -12.5 after a right lean, shrinking
				// toward 0.
				var direction = (lastState == EngineState.LEANING_LEFT) ? maxRotation : -maxRotation;

				mTransform.rotation = Quaternion.Euler(0, Mathf.Lerp(0, direction, leaningTime), 0);
				leaningTime -= Time.deltaTime * 4;
				break;
			}
		}

		// At 4 per second, a full lean or return takes 0.25 s.
		leaningTime = Mathf.Clamp(leaningTime, 0, 1);
	}

	/*
	*	Called on every collision.
	*	The objects involed have names.
	*	If a tile collides, it shifts one tile to the direction it is
	*	going at the moment. No animation is triggered in this process
	*	if the engine isnt leaning or its going to straight.
	*/
	void OnTriggerEnter2D(Collider2D other)
	{
		var objectName = other.name;
		
		// A wrecked engine crosses what is left of the track without scoring or crashing again.
		if(currentState == EngineState.DYING || currentState == EngineState.TOMBSTONE)
		{
			return;
		}

		if(objectName == "DeadEnd")
		{
			Die();
		}
		else if (objectName.StartsWith("Obstacle"))
		{
			// The decrement happens first, so the label shows the new count before the death
			// check.
			scoreText.GetComponent<ScoreManager>().UpdateLives(--lives);
			
			if(lives <= 0)
			{
				Die();
			}
			else
			{
				audioManager.PlaySqueak();
				Camera.main.GetComponent<CameraMovement>().Shake(0.3f, 0.3f);
				chainedSuccess = 0;
			}
		}
		else if (objectName == "Wagon")
		{
			chainedSuccess = 0;
			scoreText.GetComponent<ScoreManager>().UpdateLives(++lives);
			other.transform.parent = null;
			other.gameObject.SetActive(false);
		}
		else
		{
			chainedSuccess++;

			if(Movable.globalSpeed < maxSpeed)
			{
				Movable.globalSpeed += 0.1f;
			}
			
			// Success counts 1, 5, 9 and so on each cut the split interval by 0.08 while it is
			// above minInterval.
			if(chainedSuccess % 4 == 1 && TrackGenerator.initialInterval > minInterval)
			{
				TrackGenerator.initialInterval -= 0.08f;
			}
			
			scoreText.GetComponent<ScoreManager>().IncrementScore();
			
			switch(currentState)
			{
				case EngineState.LEANING_LEFT:
				{
					StartCoroutine(Slide(slideCurve, -1));
					StartCoroutine(Rotate(rotationCurve, 1));
					trackGenerator.TrainMoved(-1);
					break;
				}
				
				case EngineState.LEANING_RIGHT:
				{
					
					StartCoroutine(Slide(slideCurve, 1));
					StartCoroutine(Rotate(rotationCurve, -1));
					trackGenerator.TrainMoved(1);
					break;
				}
				
				case EngineState.IDLE:
				{
					trackGenerator.TrainMoved(0);
					break;
				}
			}
		}
		
	}
	#endregion

	#region Coroutines
	/*
	*	Slide animation.
	*	This slides the engine to its left or right
	*	smoothly
	*/
	IEnumerator Slide(AnimationCurve curve, int direction)
	{
		float t = 0;
		var position = mTransform.position;

		// The slide rate is half the global speed, so at speed 5 the slide takes 0.4 s; because t
		// ends past 1, the line after the loop snaps to the exact end pose.
		while(t <= 1)
		{
			mTransform.position = position + new Vector3(curve.Evaluate(t) * direction, 0, 0);
			t += Time.deltaTime * (Movable.globalSpeed / 2);
			yield return null;
		}

		mTransform.position = position + new Vector3(curve.Evaluate(1) * direction, 0, 0);
		AnimationEnd(direction);
	}

	/*
	*	Rotation animation.
	*	For the circle trick :3
	*/
	IEnumerator Rotate(AnimationCurve curve, int direction)
	{
		float t = 0;
		var rotation = mTransform.localRotation.eulerAngles;
		
		while(t <= 1)
		{
			// Adds a z spin of the curve value times 90 degrees on top of the starting rotation.
			mTransform.localRotation = Quaternion.Euler(rotation + (new Vector3(0, 0, curve.Evaluate(t) * direction * 90)));
			t += Time.deltaTime * (Movable.globalSpeed / 2);
			yield return null;
		}
		
		mTransform.localRotation = Quaternion.Euler(rotation + (new Vector3(0, 0, curve.Evaluate(1) * direction * 90)));
	}
	#endregion

	#region Utils
	/*
	*	After the animation ends, an extra cleanup is required,
	*	this does it.
	*	Basically moves the camera target after the engine
	*	changes its position to a new tile.
	*/
	void AnimationEnd(int direction)
	{
		// Runs only after a slide finishes, moving the camera target one full tile so the camera
		// settles on the new lane.
		cameraTarget.transform.Translate(1 * direction, 0, 0);
	}

	private void Die()
	{
		audioManager.PlayCrash();
		dyingEffect.SetActive(true);
		currentState = EngineState.DYING;
		dyingSpeed = Movable.globalSpeed;
		GetComponent<SpriteRenderer>().sprite = deadSprite;
		
		foreach(Transform child in transform)
		{
			if(child.gameObject.name.StartsWith("engineSide"))
			{
				child.gameObject.SetActive(false);
			}
		}
		
		// A longer, stronger shake than the 0.3/0.3 used for an obstacle hit.
		Camera.main.GetComponent<CameraMovement>().Shake(0.5f, 0.6f);
	}
	#endregion
}
