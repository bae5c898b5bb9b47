using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out copies of a prefab, reusing the ones that were hidden before making new ones.
/// </summary>
public class PoolManager : MonoBehaviour
{
	public GameObject prefab;
	private List<GameObject> pooledObjects = new List<GameObject>();

	public GameObject GetObject()
	{
		foreach(var pooledObject in pooledObjects)
		{
			if(!pooledObject.activeSelf)
			{
				pooledObject.SetActive(true);
				return pooledObject;
			}
		}

		// Keeps the prefab's name, since collisions are told apart by it.
		var newObject = Instantiate(prefab) as GameObject;
		newObject.name = prefab.name;
		pooledObjects.Add(newObject);
		return newObject;
	}
}
