/*
 * Shows matchmaking progress from two static fields that other code sets. Stage picks the message,
 * and in stage 1 TimeLeft counts down and moves the panel on to stage 2 when it reaches zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TEMPLoadingPanel : SingletonBehaviour<TEMPLoadingPanel>
{
    public static float TimeLeft;
    public static int Stage;
    private float _MatchFindTime;
    private Text _Text;

    protected override void Awake()
    {
        base.Awake();
        // Activates the first child and then hides the panel itself, so the content is ready when
        // the panel is shown.
        transform.GetChild(0).gameObject.SetActive(true);
        gameObject.SetActive(false);
        _Text = GetComponentInChildren<Text>();
        TimeLeft = -1f;
        Stage = 0;
    }

    private void Update()
    {
        switch (Stage)
        {
            case 0:
                _Text.text = "Finding Match...";
                break;
            case 1:
                {
                    // Clamped at zero so the exact equality test below is reached. Example: 75.4
                    // seconds left shows "01m:15s".
                    TimeLeft = Mathf.Max(TimeLeft - Time.deltaTime, 0);
                    TimeSpan t = TimeSpan.FromSeconds(TimeLeft);
                    string answer = string.Format("{0:D2}m:{1:D2}s", t.Minutes, t.Seconds);
                    _Text.text = answer;
                    if (TimeLeft == 0)
                    {
                        Stage = 2;
                    }
                    break;
                }

            case 2:
                _Text.text = "Loading...";
                break;
            default:
                break;
        }
    }
}
