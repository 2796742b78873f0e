using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a Columns × Rows sprite sheet once on the effect's renderer (the rocket blast), then frees
/// the effect.
/// </summary>
public class SpritesheetEffect : VisualEffect
{
    public int Columns = 4;
    public int Rows = 4;
    public float FramesPerSecond = 30f;

    protected override IEnumerator PlayTask()
    {
        Material material = GetComponent<Renderer>().material;
        int frameCount = Columns * Rows;
        material.mainTextureScale = new Vector2(1f / Columns, 1f / Rows);

        for (float time = 0f; time * FramesPerSecond < frameCount; time += Time.deltaTime)
        {
            int frame = (int)(time * FramesPerSecond);
            // Frames run left to right from the top row, while texture v grows upward.
            material.mainTextureOffset = new Vector2((float)(frame % Columns) / Columns, 1f - (float)(frame / Columns + 1) / Rows);
            yield return null;
        }

        gameObject.SetActive(false);
    }
}
