/*
 * Supplies the UI reactions for backend request events. The RequestQueueEventProcessor base class
 * invokes these overrides, and most of them show localized notification windows. Dependencies are
 * injected in Awake, so Backend must register them before it adds this component. The
 * connection-problem window is throttled by a five-second quiet period and allows only one open
 * window at a time.
 */
using System;
using System.Security;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.ClientConfig;
using UnityDI;
using UnityEngine;

public class BackendEventProcessor : RequestQueueEventProcessor
{
    const string IosAppUrl = "https://www.google.ru/";
    const string AndroidAppUrl = "https://play.google.com/store/apps/details?id=com.example.deepwaters";

    [Dependency]
    private ILocalization _localization;

    [Dependency]
    private RequestQueue _requestQueue;

    [Dependency]
    private Config _config;

    /// <summary>
    /// An iPhone build gets the iOS constant. Every other platform, including the editor, gets the
    /// Android store link.
    /// </summary>
    protected override string MarketUri
    {
        get
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? IosAppUrl : AndroidAppUrl;
        }
    }

    private void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
    }

    protected override void HashCheckMismatch(string debugInfo)
    {
        var header = _localization.Get("SystemErrorHashMismatch");
        var description = _localization.Get("SystemErrorHashMismatchDescription");
        WindowsIntializers.ShowBackendNotification(header, description);
    }

    /// <summary>
    /// Here is a worked example. If retry is clicked at 100 s, a call at 103 s returns because 3
    /// &lt; 5, and a call at 105.1 s shows the window again. The time starts at 0, so calls in the
    /// first five seconds of unscaled time are also skipped.
    /// </summary>
    const float _ConnectionProblemInterval = 5f;
    float _ConnectionProblemTime;
    NotificationWindow _ConnectionProblem;

    protected override void ShowConnectionProblem()
    {
        if (_ConnectionProblem != null ||
            Time.unscaledTime - _ConnectionProblemTime < _ConnectionProblemInterval)
            return;

        var header = _localization.Get("SystemConnectionProblemCaption");
        var description = _localization.Get("SystemConnectionProblemDescription");
        var retryButton = _localization.Get("SystemConnectionProblemRetry");

        // Clicking retry triggers a reconnect and forgets the window. It then stamps the time so
        // that the next five seconds stay quiet.
        Action clickHandler = () =>
        {
            _requestQueue.TryToConnectImmediately();
            _ConnectionProblem = null;
            _ConnectionProblemTime = Time.unscaledTime;
        };

        // The returned window is kept so that the duplicate check and
        // CloseConnectionProblemMessage can find it.
        _ConnectionProblem = WindowsIntializers.ShowBackendNotification(header, description, retryButton, clickHandler, true);
    }

    /// <summary>
    /// This hides only the tracked window. Clearing the reference lets a later problem show again.
    /// </summary>
    protected override void CloseConnectionProblemMessage()
    {
        if (_ConnectionProblem == null)
            return;

        _ConnectionProblem.Hide();
        _ConnectionProblem = null;
    }

    protected override void ShowDefaultCriticalServerError(string message)
    {
        var header = _localization.Get("SystemServerErrorProcessingRequest");
        WindowsIntializers.ShowBackendNotification(header, message);
    }

    protected override void ShowDefenitionsUpdatedMessage()
    {
        var header = _localization.Get("Definitions Update Available");
        var description = _localization.Get("Please restart the game");
        WindowsIntializers.ShowBackendNotification(header, description);
    }

    protected override void ShowMaintenanceMessagebox()
    {
        var header = _localization.Get("SystemServerMaintenanceCaption");
        var description = _localization.Get("SystemServerMaintenanceDescription");
        WindowsIntializers.ShowBackendNotification(header, description);
    }

    /// <summary>
    /// The raw exception message is shown as the description.
    /// </summary>
    protected override void ShowNoResponse(Exception exception)
    {
        var header = _localization.Get("SystemErrorNoServerResponse");
        var description = exception.Message;
        WindowsIntializers.ShowBackendNotification(header, description);
    }

    /// <summary>
    /// Both old-version handlers open MarketUri, which chooses the store link by platform when
    /// clicked.
    /// </summary>
    protected override void ShowOldVersionAndroid()
    {
        WindowsIntializers.ShowNewVersionWindow(() => Application.OpenURL(MarketUri));
    }

    protected override void ShowOldVersionIos()
    {
        WindowsIntializers.ShowNewVersionWindow(() => Application.OpenURL(MarketUri));        
    }

    /// <summary>
    /// The status-message hooks do nothing here.
    /// </summary>
    protected override void TryShowStatusMessage()
    {
    }

    protected override void UpdateStatusMessageText(string message)
    {
    }

    protected override void HideStatusMessage()
    {
    }
}
