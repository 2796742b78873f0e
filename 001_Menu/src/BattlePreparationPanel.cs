/*
 * Counts down a pre-battle timer shown as text. It fades the panel out when the timer reaches
 * zero, or earlier if the network manager reports that the game has started.
 */
using U = UnityEngine;

public class BattlePreparationPanel : SingletonBehaviour<BattlePreparationPanel>
{
    public U.UI.Text TimerText;

    private bool _CanUpdate;
    private float _Countdown;
    private U.CanvasGroup _CanvasGroup;

    protected override void Awake()
    {
        base.Awake();

        _CanvasGroup = GetComponent<U.CanvasGroup>();
    }

    public void Initialize(float countdown)
    {
        _Countdown = countdown;
        _CanUpdate = true;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Cleared on every enable, so Initialize must be called after the panel is enabled or the
        // timer will not run.
        _CanUpdate = false;
        NetworkManager.Instance.OnStartGame += Hide;
    }

    void OnDisable()
    {
        NetworkManager.Instance.OnStartGame -= Hide;
    }

    public void Update()
    {
        if (!_CanUpdate)
            return;

        // The clamp keeps the text from showing a negative time and lets the zero check below fire
        // once, since it also stops further updates.
        _Countdown = U.Mathf.Max(0f, _Countdown - U.Time.deltaTime);

        TimerText.text = Utils.GetFormattedTimeMMSSmm(_Countdown);

        if (_Countdown <= 0f)
        {
            _CanUpdate = false;
            Hide();
        }
    }

    private void Hide()
    {
        StartCoroutine(UIAnimationTools.ActivateCanvasGroup(_CanvasGroup, false, UIAnimationTools.DefaultFadeDuration));
    }
}
