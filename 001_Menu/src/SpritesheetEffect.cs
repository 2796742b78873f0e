using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a sprite sheet once on the effect's renderer (the rocket blast), then frees the effect.
/// The sheet's shader shows the cell given as "_Frame".
/// </summary>
public class SpritesheetEffect : VisualEffect
{
    public int FrameCount = 16;
    public float FramesPerSecond = 30f;

    protected override IEnumerator PlayTask()
    {
        Material material = GetComponent<Renderer>().material;

        for (float time = 0f; time * FramesPerSecond < FrameCount; time += Time.deltaTime)
        {
            material.SetFloat("_Frame", (int)(time * FramesPerSecond));
            yield return null;
        }

        gameObject.SetActive(false);
    }
}
