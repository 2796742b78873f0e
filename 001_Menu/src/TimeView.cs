using U = UnityEngine;

/// <summary>
/// The match clock: counts down GameManager.GameDuration from the start of the game. It stops
/// with the game, since StopGame sets the time scale to 0.
/// </summary>
public class TimeView : SingletonBehaviour<TimeView>
{
    public U.UI.Text TimerText;

    private bool _CanUpdate;
    private float _TimeLeft;

    /// <summary>
    /// Nothing updates until this is called.
    /// </summary>
    public void Initialize()
    {
        _TimeLeft = GameManager.GameDuration;
        _CanUpdate = true;
    }

    void Update()
    {
        if (!_CanUpdate)
            return;

        _TimeLeft = U.Mathf.Max(0f, _TimeLeft - U.Time.deltaTime);

        TimerText.text = Utils.GetFormattedTimeMMSS(_TimeLeft);
    }
}
