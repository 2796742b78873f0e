/*
 * Shows the skill selected in the skill graph: localized name, description and buff name, a
 * preview image, a buff slider with current and next-level percentages, the remaining skill
 * points, and an alert when no parent skill is owned. On enable it finds the graph host and
 * subscribes to its selection changes. It also subscribes the host's RefreshGraph to the captain
 * module's skill-change signal, and RefreshGraph calls RefreshView in turn. Disabling drops only
 * the skill-change subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityDI;
using Tools;
using Tools.UI;
using UnityEngine.UI;
using File = GraphTool.GraphFile;
using GraphTool;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogic.Modules;

public class SkillTreeInfoPanel : SingletonBehaviour<SkillTreeInfoPanel>
{
    public Menu.UI.Graphs.SkillGraphHost SkillGraph;

    [Header("Skill Head")]
    public Image SkillImage;
    public Text SkillName;

    [Header("Desription")]
    public Text SkillDescription;

    [Header("Buff")]
    public Slider BuffSlider;
    public Image BackGroundSlider;

    public Text BuffName;
    public Text CurrentBuffValue;
    public Text SelectBustValue;

    [Header("Cost Skill")]
    public Text BuySkillAlert;
    public Text SkillPoints;

    public BuySkillButton BuySkillButton;

    private CaptainModule _CaptainModule;

    /// <summary>
    /// Resolved lazily and cached. While the container returns no shared logic, this stays null and
    /// resolution is retried on the next access.
    /// </summary>
    public CaptainModule CaptainModule
    {
        get
        {
            if (_CaptainModule == null)
            {
                var sl = UnityDI.ContainerHolder.Container.Resolve<ISharedLogic>();
                if (sl != null)
                {
                    _CaptainModule = sl.GetModule<CaptainModule>();
                }
            }
            return _CaptainModule;
        }
    }

    void OnEnable()
    {
        SkillGraph = FindObjectOfType<Menu.UI.Graphs.SkillGraphHost>();
        // Removing the handler before adding it keeps a single subscription across repeated
        // enables.
        SkillGraph.OnSelectedNodeChanged -= RefreshView;
        SkillGraph.OnSelectedNodeChanged += RefreshView;
        RefreshView(SkillGraph.SelectedNode);

        if (CaptainModule != null)
        {
            CaptainModule.OnSkillsChanged.Subscribe(SkillGraph.RefreshGraph);
        }
    }

    void OnDisable()
    {
        if (CaptainModule != null)
        {
            CaptainModule.OnSkillsChanged.Unsubscribe(SkillGraph.RefreshGraph);
        }
    }

    public void RefreshView(Menu.UI.Graphs.NodeWidget skillNode)
    {
        CaptainSkillDef skillDef = null;
        if (skillNode != null)
        {
            skillDef = skillNode.ViewedDef;
        }

        // With no node, or a node without a definition, every field is cleared and the slider and
        // alert are hidden. The buy button is still refreshed.
        if (skillDef == null)
        {
            SkillName.text = String.Empty;
            SkillDescription.text = String.Empty;
            SkillImage.sprite = null;
            BuySkillAlert.gameObject.SetActive(false);
            SkillPoints.text = String.Empty;

            BuffSlider.gameObject.SetActive(false);

            BuySkillButton.RefreshView();
            return;
        }

        var sl = UnityDI.ContainerHolder.Container.Resolve<ISharedLogic>();
        var captainModule = sl.GetModule<CaptainModule>();
        // Map from skill id to owned level. It supplies the current level and the parent-ownership
        // checks.
        var captainSkills = captainModule.ActiveSkils;

        var definitionsContainer = UnityDI.ContainerHolder.Container.Resolve<DefinitionsContainer>();
        var allBuffs = definitionsContainer.Defs.BuffDefs;

        ShowDecriptionSkill(skillDef);

        ShowBuff(skillDef, captainSkills, allBuffs);

        UpdateBuyButton(skillDef, captainSkills);
    }

    private void ShowDecriptionSkill(CaptainSkillDef skillDef)
    {
        // Text is filled only for skills listed in the skill config; other skills get blank text
        // but still get an image.
        var skillIndex = SingletonScriptableObject<CaptainSkillConfig>.Instance.CaptainSkills.FindIndex(x => x.Id == skillDef.Id);
        if (skillIndex >= 0)
        {
            var article = new LocalizedString("CaptainSkills/" + skillDef.Id + "/DisplayName");
            SkillName.text = article.Value;

            article = new LocalizedString("CaptainSkills/" + skillDef.Id + "/DecriptionScreen");
            SkillDescription.text = article.Value;

            article = new LocalizedString("CaptainSkills/" + skillDef.Id + "/BuffName");
            BuffName.text = article.Value;
        }
        else
        {
            SkillName.text = String.Empty;
            SkillDescription.text = String.Empty;
            BuffName.text = String.Empty;
        }

        SkillImage.sprite = Caches.CaptainSkillPreviews.Get(skillDef.PreviewIndex);
    }

    private void ShowBuff(CaptainSkillDef skillDef, Dictionary<string, int> captainSkills, List<BuffDef> allBuffs)
    {
        // An unowned skill leaves skillLevel at 0, because TryGetValue outputs the default on a
        // miss.
        int skillLevel = 0;
        captainSkills.TryGetValue(skillDef.Id, out skillLevel);

        // At max depth, the candidate is the current level. Otherwise it is the next level: owned
        // level 2 of max 5 previews level 3.
        var isMaxDepthNode = skillDef.DepthMax == skillLevel;
        var skillCandidates = new Dictionary<string, int>
        {
            { 
                skillDef.Id, isMaxDepthNode ? skillLevel : skillLevel + 1
            }
        };

        ICollection<BuffDef> newSkillBuffs = Utils.CreatePlayerBuffs(skillCandidates, allBuffs);
        ICollection<BuffDef> activeBuffs = Utils.CreatePlayerBuffs(captainSkills, allBuffs);

        if (newSkillBuffs.IsNullOrEmpty())
        {
            BuffSlider.gameObject.SetActive(false);
            return;
        }

        // Active buffs whose OwnerId is the skill id, an underscore and the current level are
        // summed into ownerBuff.
        var ownerId = skillDef.Id + "_" + skillLevel;
        // Only the first buff of the candidate level drives the slider and the percentages.
        var mainBuff = newSkillBuffs.First();

        var activeBuff = 0.0f;
        var ownerBuff = 0.0f;

        foreach (var item in activeBuffs)
        {
            if (item.OwnerId == ownerId)
            {
                ownerBuff += item.Value;
            }

            // activeBuff sums every active buff with the same component and parameter, from any
            // skill.
            if (item.ComponentType == mainBuff.ComponentType && item.ParameterType == mainBuff.ParameterType)
            {
                activeBuff += item.Value;
            }
        }

        var skillConfigIndex = SingletonScriptableObject<CaptainSkillConfig>.Instance.CaptainSkills.
            FindIndex(x => x.Id == skillDef.Id);

        // Falls back to 1 when the skill is not in the config, so values are shown as fractions of
        // 1.
        var maxValue = skillConfigIndex >= 0 ? SingletonScriptableObject<CaptainSkillConfig>.Instance.CaptainSkills[skillConfigIndex].MaxBuffValue : 1.0f;

        BuffSlider.gameObject.SetActive(true);
        BuffSlider.value = activeBuff / maxValue;
        // The handle width shows the gap between the candidate value and the active total, scaled
        // to the background width. Example: width 200, max 0.5, candidate 0.3, active 0.1 gives
        // 80. The width is zero at max depth.
        BuffSlider.handleRect.sizeDelta = new Vector2(isMaxDepthNode ? 0 : BackGroundSlider.rectTransform.rect.width * (mainBuff.Value - activeBuff) / maxValue, 0);

        // Fraction to percent, rounded down: 0.125 becomes 12.
        var currentBuff = Mathf.FloorToInt(activeBuff * 100.0f);
        // The shown gain is the candidate value minus what the owned level already gives. A
        // candidate of 0.3 over an owned 0.2 shows "+ 10%".
        var futureBuff = Mathf.FloorToInt((mainBuff.Value - ownerBuff) * 100.0f);

        CurrentBuffValue.text = Utils.ToSpacedString(currentBuff) + "%";
        SelectBustValue.text = isMaxDepthNode ? String.Empty : " + " + Utils.ToSpacedString(futureBuff) + "%";
    }

    private void UpdateBuyButton(CaptainSkillDef skillDef, Dictionary<string, int> captainSkills)
    {
        var canBuy = false;

        // The skill id is used as a key into the host's graph nodes. With no parents the alert is
        // hidden; otherwise owning any one parent is enough to hide it.
        var parents = SkillGraph.Graph.Nodes[skillDef.Id].Parents;
        if (parents.IsNullOrEmpty())
        {
            canBuy = true;
        }
        else
        {
            foreach (var item in SkillGraph.Graph.Nodes[skillDef.Id].Parents)
            {
                if (captainSkills.ContainsKey(item.Id))
                {
                    canBuy = true;
                }
            }
        }

        BuySkillAlert.gameObject.SetActive(!canBuy);
        // Remaining points are total skill points minus used ones.
        SkillPoints.text = String.Format("{0}", CaptainModule.SkillPoints - CaptainModule.UsedSkillPoints);
        BuySkillButton.RefreshView();
    }
}
