/*
 * Scrolls a track line down at the shared static speed, after spawning it at the previous line's
 * position plus offset. Once the line is more than one unit below the view, it asks TrackGenerator
 * for a replacement, hides and detaches its children, and destroys itself.
 */
using UnityEngine;

public class Movable : MonoBehaviour
{
	public static float globalSpeed = 5;
	private Transform mTransform;
	public TrackGenerator trackGenerator;
	public GameObject lastLine;
	public Vector3 offset;
	
	// Use this for initialization
	void Start ()
	{
		mTransform = GetComponent<Transform>();
		
		if(lastLine != null)
		{
			mTransform.position = lastLine.GetComponent<Transform>().position + offset;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		mTransform.Translate(0, -globalSpeed * Time.deltaTime, 0);
		
		if(mTransform.position.y < -Camera.main.orthographicSize - 1)
		{
			trackGenerator.LineDestroyed();
			
			while(transform.childCount != 0)
			{
				transform.GetChild(0).gameObject.SetActive(false);
				transform.GetChild(0).parent = null;
			}
			
			Destroy(gameObject);
		}
	}
}
