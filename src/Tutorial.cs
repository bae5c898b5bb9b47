/*
 * Shows the tutorial panel for four seconds, then fades its CanvasGroup alpha from 1 to 0 over one
 * second and leaves it at 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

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
			group.alpha = Mathf.Lerp(1, 0, t);
			t += Time.deltaTime;
			yield return null;
		}

		group.alpha = 0;
	}
}
