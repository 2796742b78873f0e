/*
 * Periodically deactivates and reactivates this object and every descendant, starting at once and
 * repeating every TimeDelayToReactivate seconds, so OnEnable handlers rerun.
 */
using UnityEngine;

public class ExplosionDemoReactivator : MonoBehaviour {
    public float TimeDelayToReactivate = 3f;
    void Start() {
        InvokeRepeating("Reactivate", 0f, TimeDelayToReactivate);
    }

    void Reactivate() {
        Transform[] children = GetComponentsInChildren<Transform>();
        foreach(var child in children) {
            child.gameObject.SetActive(false);
            child.gameObject.SetActive(true);
        }
    }
}
