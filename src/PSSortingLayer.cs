using UnityEngine;

/// <summary>
/// Draws this particle system on the Default layer at order 20, above the sprites.
/// </summary>
public class PSSortingLayer : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		particleSystem.renderer.sortingLayerName = "Default";
		particleSystem.renderer.sortingOrder = 20;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
