/*
 * Pool contract: instantiate a prefab by id at a position and rotation, and destroy instances.
 */
using UnityEngine;

public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

    void Destroy(GameObject gameObject);
}
