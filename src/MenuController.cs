using UnityEngine;

/// <summary>
/// Any click or tap fades out and loads the game once the fade has had time to finish.
/// </summary>
public class MenuController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (Input.GetMouseButtonUp(0))
	    {
	        GameObject.Find("Fader").GetComponent<Fader>().FadeOut();
            Invoke("StartGame", 1.1f);
	    }
	}

    private void StartGame()
    {
        Application.LoadLevel("main");
    }
}
