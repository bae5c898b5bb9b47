using UnityEngine;

/// <summary>
/// Plays one-shot sounds through the AudioSource on this object, so overlapping plays do not cut
/// each other off.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public AudioClip crash, squeak;
    
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    public void PlayCrash()
    {
        GetComponent<AudioSource>().PlayOneShot(crash);
    }

	public void PlaySqueak()
	{
		GetComponent<AudioSource>().PlayOneShot(squeak);
	}
}
