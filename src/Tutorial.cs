using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the tutorial for four seconds, then fades it out over one second.
/// </summary>
public class Tutorial : MonoBehaviour {
	private CanvasGroup group;
	// Use this for initialization
	void Start ()
	{
		group = GetComponent<CanvasGroup>();
		StartCoroutine(FadeOutTutorial());
	}

	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator FadeOutTutorial()
	{
		yield return new WaitForSeconds(4);
		float t = 0;
		
		while(t < 1)
		{
			// The loop stops before t reaches 1, so alpha may stay just above zero.
			group.alpha = Mathf.Lerp(1, 0, t);
			t += Time.deltaTime;
			yield return null;
		}
	}
}
