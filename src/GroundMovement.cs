using UnityEngine;

/// <summary>
/// Scrolls the ground down at the shared track speed.
/// </summary>
public class GroundMovement : MonoBehaviour
{
	Transform mTransform;
	
	// Use this for initialization
	void Start ()
	{
		mTransform = GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		mTransform.Translate(0, -Movable.globalSpeed * Time.deltaTime, 0);
	}
}
