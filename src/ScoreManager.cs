/*
 * Holds the score and the lives label. Each point restarts a pulse that scales the text from 1 to
 * 2 and back, and each half of the pulse lasts a quarter second.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
	private enum ScoreState {NORMAL, GROWING, SHRINKING};
	
    private int score;
	public Text livesLabel;
	private ScoreState scoreState;
    private float animateTime;

    // Use this for initialization
	void Start () 
	{
		scoreState = ScoreState.NORMAL;
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch(scoreState)
		{
			case ScoreState.GROWING:
			{
                // At 4 per second animateTime reaches 1 after 0.25 s, and resetting it to 0 starts
                // the shrink phase from its own beginning.
                if (animateTime < 1)
                {
                    var scale = Mathf.Lerp(1, 2.0f, animateTime);
                    transform.localScale = new Vector3(scale, scale, 1);
                    animateTime += Time.deltaTime * 4;
                }
                else
                {
					animateTime = 0;
                    scoreState = ScoreState.SHRINKING;
                }

			    break;
			}
			
			case ScoreState.SHRINKING:
			{
				if (animateTime < 1)
				{
					var scale = Mathf.Lerp(2, 1f, animateTime);
					transform.localScale = new Vector3(scale, scale, 1);
					animateTime += Time.deltaTime * 4;
				}
				else
				{
					animateTime = 0;
					scoreState = ScoreState.NORMAL;
				}
				
				break;
			}
		}
	}
	
    public void IncrementScore()
    {
        score++;
        GetComponent<Text>().text = score.ToString();
        scoreState = ScoreState.GROWING;
        // Resetting the clock restarts the pulse even in the middle of a shrink, so rapid scoring
        // keeps it growing again from 1.
        animateTime = 0;
    }

	public void UpdateLives(int lives)
	{
		livesLabel.text = lives.ToString();
	}
}
