/*
 * Spawns Prefab as a child on Awake, keeping the prefab's local transform.
 */
using UnityEngine;

public class PrefabSpawner : MonoBehaviour
{
	public GameObject Prefab;

	void Awake () {
		Instantiate(Prefab, transform, false);
	}
}
