/*
 * Shows the new-level panel and reports an analytics level-up when the captain's level differs
 * from the last one seen. Initialize waits for the backend, the UI and a transition delay, then
 * subscribes Refresh to experience changes. Refresh compares the level with the static _LastLevel
 * and, on a difference, starts RefreshExperience, which waits for the port panel before showing
 * anything.
 */
using System.Collections;

using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;

using UnityEngine;

using Integrations.GameAnalyticsIntegrations;

public class CaptainChangesManager : SingletonBehaviour<CaptainChangesManager>
{
    /// <summary>
    /// Static, so the last seen level outlives this component; -1 means not yet recorded, so the
    /// first initialization stores the current level without showing a panel.
    /// </summary>
    private static int _LastLevel = -1;

    private CaptainModule _CaptainModule;
    private bool _Initialized;

    [Range(0f, 10f)]
    public float WaitShowNewLevel = 1f;

    protected override void OnEnable()
    {
        base.OnEnable();

        StartCoroutine(Initialize());
    }

    private IEnumerator Initialize()
    {
        // The instance flag keeps a later OnEnable from subscribing Refresh a second time.
        if (!_Initialized)
        {
            yield return new WaitUntil(() => Backend.Initialized);
            yield return new WaitUntil(() => UIManager.Initialized);
            yield return new WaitForSeconds(UIManager.Instance.TransitionTime + 1f); 

            _Initialized = true;

            var container = UnityDI.ContainerHolder.Container;
            var sharedLogic = container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
            _CaptainModule = sharedLogic.GetModule<CaptainModule>();
            _CaptainModule.OnExperienceChanged.Subscribe(Refresh);

            if (_LastLevel < 0) _LastLevel = _CaptainModule.Level;
            
            Refresh();
        }
    }

    void Refresh()
    {
        if (_CaptainModule.Level == _LastLevel)
            return;

        // Cancels a RefreshExperience still waiting for the port panel, so several level changes
        // in a row show one panel.
        StopAllCoroutines();
        StartCoroutine(RefreshExperience());
    }

    IEnumerator RefreshExperience()
    {
        yield return new WaitUntil(() => CheckPortPanel());

        ProfileWidget.Instance.Refresh();

        // Stored before the panel opens, so a Refresh at this level returns early; e.g. stored 3,
        // level 4 reached, the panel shows once and 4 is stored.
        _LastLevel = _CaptainModule.Level;
        NewLevelPanel.Instance.SetNextPanel();
        UIManager.Instance.SetCurrentPanel("NewLevelPanel");

        GAController.OnCaptainLevelUp(_LastLevel);
    }

    bool CheckPortPanel()
    {
        if (UIManager.Instance == null) return false;
        if (UIManager.Instance.CurrentPanel == null) return false;
        if (UIManager.Instance.CurrentPanel.name != "PortPanel") return false;
        return true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unsubscribing stops the module from calling Refresh on a destroyed component.
        if (_CaptainModule != null)
            _CaptainModule.OnExperienceChanged.Unsubscribe(Refresh);
        
        _CaptainModule = null;
    }
}
