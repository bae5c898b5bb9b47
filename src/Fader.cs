using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the CanvasGroup on this object: out to fully opaque, or in back to fully clear, over one
/// second.
/// </summary>
public class Fader : MonoBehaviour
{
	public void FadeOut()
	{
		StartCoroutine(Fade(0, 1));
	}

	public void FadeIn()
	{
		StartCoroutine(Fade(1, 0));
	}

	IEnumerator Fade(float from, float to)
	{
		var group = GetComponent<CanvasGroup>();
		float t = 0;

		while(t < 1)
		{
			group.alpha = Mathf.Lerp(from, to, t);
			t += Time.deltaTime;
			yield return null;
		}

		// Snaps to the exact end value, since t usually passes 1 between frames.
		group.alpha = to;
	}
}
