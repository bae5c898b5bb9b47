using UnityEngine;

/// <summary>
/// Picks a random tombstone sprite; an empty array would throw.
/// </summary>
public class TombStoneManager : MonoBehaviour
{
    public Sprite[] tombStones;

	// Use this for initialization
	void Start ()
	{
	    // The int overload of Random.Range leaves out the upper bound, so every index is valid.
	    GetComponent<SpriteRenderer>().sprite = tombStones[Random.Range(0, tombStones.Length)];
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
