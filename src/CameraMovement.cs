/*
 * Moves the camera toward a target each frame unless a shake is playing. Shake stores the current
 * x and restarts a normalized clock, and Update offsets x by the curve value times the intensity
 * until the clock reaches 1, then goes back to following.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
	public Transform cameraTarget;
	public float speed = 0.5f; 
	public AnimationCurve shakeCurve;

	private float shakeDuration;
	private float shakeIntensity;
	/// <summary>
	/// Starting at 1 keeps Update in follow mode until Shake is first called.
	/// </summary>
	private float shakeTime = 1;
	private float initialPosition;
	
	// Use this for initialization
	void Start () 
	{
		shakeDuration = 0;
		shakeIntensity = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(shakeTime < 1)
        {
			transform.position = new Vector3(shakeCurve.Evaluate(shakeTime) * shakeIntensity + initialPosition,
			                                 transform.position.y,
			                                 transform.position.z);

			shakeTime += Time.deltaTime / shakeDuration;
        }
        else
        {
			transform.position = Vector3.MoveTowards(transform.position, cameraTarget.position, speed * Time.deltaTime);
        }
	}

	public void Shake(float duration, float intensity)
	{
		shakeDuration = duration;
		shakeIntensity = intensity;
		shakeTime = 0;
		initialPosition = transform.position.x;
	}
}
