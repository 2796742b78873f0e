/*
 * Panel manager whose panel-switch coroutine ends at once, so SetCurrentPanel starts it but no
 * panel ever changes or fades.
 */
using System.Collections;
using UnityEngine;
// ReSharper disable once RedundantUsingDirective
using System;

public class GameInitializationUIManager : UIManagerBase<GameInitializationUIManager>
{
    #region Methods

    protected override IEnumerator SetCurrentPanelTask(CanvasGroup newPanel, CanvasGroup requiredPanel, Action<float> customAction)
    {
        yield break;
    }

    #endregion
}
