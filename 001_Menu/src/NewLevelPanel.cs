/*
 * Level-up panel that shows the previous and new captain level and the hard-currency reward for
 * the new level. Refresh runs on every enable, but it draws only once Initialize has resolved the
 * captain module and reward definitions, which happens after the backend is up. SetNextPanel
 * points the panel's change button at the panel that was current, or at the default one.
 */
using System.Collections.Generic;
using System.Linq;
using Menu.Config;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class NewLevelPanel : SingletonBehaviour<NewLevelPanel>
{
    [Header("Main")] public ChangePanelButton _ChangePanelButton;
    public Text OldLevel;
    public Text NewLevel;
    public Text Gold;

    [Header("Animation")] public Image RadialFill;

    public Image RadialGlow;
    public Image DotGlow;
    private bool _Initialized;
    private CaptainModule _CaptainModule;
    private List<LevelUpRewardDef> _LevelUpRewards;

    /// <summary>
    /// Returns false while the backend is not ready, so Refresh skips drawing and will try again on
    /// the next call.
    /// </summary>
    private bool Initialize()
    {
        if (_Initialized)
            return true;
        if (!Backend.Initialized)
            return false;
        var sharedLogic = ContainerHolder.Container.Resolve<ISharedLogic>();

        _CaptainModule = sharedLogic.GetModule<CaptainModule>();
        _LevelUpRewards = ContainerHolder.Container.Resolve<DefinitionsContainer>().Defs.LevelUpRewardDefs;
        _Initialized = true;
        return true;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Refresh();
    }

    public void SetNextPanel()
    {
        // Falls back to the UI manager's default panel when no panel is current.
        var nextPanel = UIManager.Instance.CurrentPanel != null
            ? UIManager.Instance.CurrentPanel.name
            : UIManager.Instance.DefaultPanel;
        _ChangePanelButton.Panel = nextPanel;
    }

    public void Refresh()
    {
        if (Initialize())
        {
            // The previous level is taken as the current level minus one.
            OldLevel.text = (_CaptainModule.Level - 1).ToString();
            NewLevel.text = _CaptainModule.Level.ToString();
            var levelReward = _LevelUpRewards.Find(x => x.Level == _CaptainModule.Level);
            // If no reward matches the current level, the last entry in the list is used. With
            // rewards for levels 2 to 10 and a current level of 12, level 10's reward is shown.
            levelReward = levelReward ?? _LevelUpRewards.Last();
            Gold.text = Utils.ToSpacedString(levelReward.Hard);
        }
    }
}
