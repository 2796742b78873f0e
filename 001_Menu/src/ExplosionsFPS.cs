/*
 * Counts frames over roughly one-second windows and shows the last window's count as a top-left
 * FPS label.
 */
using UnityEngine;

public class ExplosionsFPS : MonoBehaviour {
    private float timeleft;
    private float fps;
    private int frames;
    readonly GUIStyle guiStyleHeader = new GUIStyle();

    private void Awake()
    {
        guiStyleHeader.fontSize = 14;
        guiStyleHeader.normal.textColor = new Color(1.0f, 1.0f, 1.0f);
    }

    void OnGUI()
    {
        GUI.Label(new Rect(0, 0, 30, 30), "FPS: " + (int)fps, guiStyleHeader);
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        frames++;
        // timeleft starts at zero, so the first Update ends a window and shows 1.
        if( timeleft <= 0.0 ) {
            fps = frames;
            timeleft = 1f;
            frames = 0;
        }
    }
}
