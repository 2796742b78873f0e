/*
 * Controls the take-skill button for the node selected in a captain skill graph. RefreshView
 * decides whether the skill can be taken and shows one of three named state children, with
 * matching texts and colors. Clicking sends a TakeSkill command for the selected skill. The view
 * refreshes in Awake and on every selection change, and RefreshView is public so other code can
 * force a refresh.
 */
using Menu.UI.Graphs;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicClient;
using Tools;

public class BuySkillButton : MonoBehaviour
{
  [Header("Settings")]
  public SkillGraphHost SkillGraph;

  [Header("Content")]
  public RectTransform StatesHost;
  public Text SkillCost;
  public Text BuyText;
  public Text NeedSkillCost;
  public Text NeedSkillText;
  public Text LockedSkill;
  public Image Frame;

  private CaptainModule _CaptainModule;
  private DefinitionsContainer _Definitions;
  private Button _Button;
  private Image _Image;

  private void Awake()
  {
    Initialize();
    _Button.onClick.AddListener(Purchase);
    SkillGraph.OnSelectedNodeChanged += RefreshView;
    RefreshView();
  }

  private void OnDestroy()
  {
    // Removes the listener and selection handler added in Awake so a destroyed button is no longer
    // refreshed.
    _Button.onClick.RemoveListener(Purchase);
    SkillGraph.OnSelectedNodeChanged -= RefreshView;
  }

  public void RefreshView()
  {
    Initialize();
    RefreshView(SkillGraph.SelectedNode);
  }

  private void Initialize()
  {
    // Components are fetched lazily so the public RefreshView still works if it is called before
    // Awake.
    if (_Image == null)
    {
      _Image = GetComponent<Image>();
    }

    if (_Button == null)
    {
      _Button = GetComponent<Button>();
    }
  }

  private void RefreshView(NodeWidget skillNode)
  {
    if (_CaptainModule == null)
    {
      var sharedLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
      if (sharedLogic != null)
      {
        _CaptainModule = sharedLogic.GetModule<CaptainModule>();
      }
      if (_CaptainModule == null)
      {
        return;
      }
    }

    if (_Definitions == null)
    {
      _Definitions = ContainerHolder.Container.Resolve<DefinitionsContainer>();
      if (_Definitions == null)
      {
        return;
      }
    }

    if (skillNode == null)
    {
      return;
    }

    var skillDef = _Definitions.Defs.CaptainSkillDefDict[skillNode.SkillId];
    if (skillDef == null)
    {
      return;
    }

    int level = 0;
    // A skill not yet taken is absent from ActiveSkils, and TryGetValue then leaves level at 0.
    _CaptainModule.ActiveSkils.TryGetValue(skillNode.SkillId, out level);
    bool parentIsActive = false;
    var parentNodeIds = SkillGraph.Graph.Nodes[skillNode.SkillId].Parents;
    // A skill with no parents is always unlocked; otherwise a single active parent is enough.
    if (Utils.IsNullOrEmpty(parentNodeIds))
    {
      parentIsActive = true;
    }
    else
    {
      foreach (var parent in SkillGraph.Graph.Nodes[skillNode.SkillId].Parents)
      {
        if (_CaptainModule.ActiveSkils.ContainsKey(parent.Id))
        {
          parentIsActive = true;
        }
      }
    }
    // Free points are SkillPoints minus UsedSkillPoints. With 5 points, 3 used and a cost of 2,
    // the skill is affordable because 2 >= 2.
    bool canBuy = level < skillDef.DepthMax && _CaptainModule.SkillPoints
      - _CaptainModule.UsedSkillPoints >= skillDef.Cost && parentIsActive;

    _Button.interactable = canBuy;
    if (Frame != null)
    {
      Frame.gameObject.SetActive(canBuy);
    }

    if (canBuy)
    {
      _Image.color = ColorConfig.Instance.PremiumColor;
      var txt = new LocalizedString("MainMenu/CaptainSkillsPanel/TakeSkill");
      BuyText.text = txt.Value;
      SkillCost.text = skillDef.Cost.ToString();
      ActivateState("BuySkill");
    }
    else
    {
      _Image.color = ColorConfig.Instance.BlackButtonColor;
      // Reasons are checked in order: a locked parent wins over a maxed skill, which wins over
      // missing points.
      if (!parentIsActive)
      {
        var txt = new LocalizedString("MainMenu/CaptainSkillsPanel/SkillLoked");
        LockedSkill.text = txt.Value;
        ActivateState("LockedSkill");
      }
      else if (level >= skillDef.DepthMax)
      {
        var txt = new LocalizedString("MainMenu/CaptainSkillsPanel/SkillPumped");
        LockedSkill.text = txt.Value;
        ActivateState("LockedSkill");
      }
      else
      {
        _Image.color = ColorConfig.Instance.BlackButtonColor;
        var txt = new LocalizedString("MainMenu/CaptainSkillsPanel/NeedSkillPoints");
        NeedSkillText.text = txt.Value;
        NeedSkillCost.text = skillDef.Cost.ToSpacedString();
        ActivateState("NeedCost");
      }
      // Clears the buy texts so values from an earlier affordable selection do not linger.
      BuyText.text = string.Empty;
      SkillCost.text = string.Empty;
    }
  }

  private void ActivateState(string state)
  {
    for (int i = 0; i < StatesHost.childCount; i++)
    {
      StatesHost.GetChild(i).gameObject.SetActive(StatesHost.GetChild(i).name == state);
    }
  }

  private void Purchase()
  {
    SharedLogicCommand.CaptainModule.TakeSkill(SkillGraph.SelectedNode.SkillId);
  }
}
