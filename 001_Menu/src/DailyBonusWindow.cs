/*
 * Shows the daily bonus panel through its view host. Every way out of the window, whether the
 * background, the head close button, the reward button or Escape, runs GetRewardAction. A claim
 * reported by the view host is routed into EscapeAction, which runs that action and then the base
 * escape handling.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityDI;
using DraviBex;
using DraviBex.SharedLogicBase;

public class DailyBonusWindow : BaseWindow
{
	public Button BackgroundButton;
	public Button HeadCloseButton;
	public Button GetRewardButton;
	public DailyBonusViewHost ViewHost;
	private DailyBonusWindowInit _Parametrs;

	public override void Show<T>(T init)
	{
        _Parametrs = init as DailyBonusWindowInit;

        if (_Parametrs == null) {
            return;
        }

        Refresh();
        base.Show(init);
	}

	public override void Refresh()
	{
        if (_Parametrs == null) {
            return;
        }

		ViewHost.Refresh();
        // Unsubscribing before subscribing leaves exactly one handler, however many times Refresh
        // runs.
        ViewHost.OnClaimReward -= EscapeAction;
        ViewHost.OnClaimReward += EscapeAction;

        // All three buttons share one action, so closing the window counts the same as taking the
        // reward.
        InitButton(BackgroundButton, _Parametrs.GetRewardAction, false);
        InitButton(HeadCloseButton, _Parametrs.GetRewardAction, false);
        InitButton(GetRewardButton, _Parametrs.GetRewardAction, false);
	}

	public override void Clear()
	{
        BackgroundButton.onClick.RemoveAllListeners();
        HeadCloseButton.onClick.RemoveAllListeners();
        GetRewardButton.onClick.RemoveAllListeners();
	}

    protected override void EscapeAction()
    {
        // The callback is skipped when the window was never shown with valid parameters.
        if (_Parametrs != null && _Parametrs.GetRewardAction != null) {
            _Parametrs.GetRewardAction();
        }

        base.EscapeAction();
    }


    public class DailyBonusWindowInit
    {
        public Action GetRewardAction;
    }
}
