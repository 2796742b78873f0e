/*
 * Raises the render queue of this object's shared renderer material by AddQueue, or of a
 * Projector's material after a short delay when no Renderer exists.
 */
using UnityEngine;

public class ExplosionsShaderQueue : MonoBehaviour {
    Renderer rend;
    public int AddQueue = 1;

    void Start() {
        rend = GetComponent<Renderer>();
        if(rend != null) {
            rend.sharedMaterial.renderQueue += AddQueue;
        } else {
            //Check is a projctor
            Invoke("SetProjectorQueue", 0.1f);
        }
    }
    void SetProjectorQueue() {
        GetComponent<Projector>().material.renderQueue += AddQueue;
    }
    void OnDisable() {
        if(rend != null) {
            // -1 restores the shader's own queue.
            rend.sharedMaterial.renderQueue = -1;//Reset to base
        }
    }
}
