using UnityEngine;

/// <summary>
/// Has no behaviour; it only marks an object as a track line.
/// </summary>
public class TrackLine : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
