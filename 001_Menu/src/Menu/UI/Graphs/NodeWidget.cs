/*
 * Draws one node of a skill graph: its background, icon, lock overlay and a row of depth pips, all
 * worked out from the node's skill definition and the captain's active skills. Refresh resolves
 * the definition for the node's id, then derives Pumped, Locked and Equipped, and the visuals read
 * those flags. GraphNode must be set before Refresh, and the backend must be up so Initialize can
 * resolve its services. Clicks go out through OnClick.
 */
using System;
using System.Linq;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Menu.UI.Graphs
{
    public class NodeWidget : MonoBehaviour
    {
        public string SkillIdSet;

        public int Depth { get; set; }
        public GraphTool.GraphNode GraphNode { get; set; }
        public string SkillId { get { return GraphNode.Id; } }
        public CaptainSkillDef ViewedDef { get; private set; }
        public bool Equipped { get; private set; }
        public bool Locked { get; private set; }
        public bool Pumped { get; private set; }

        [Header("Settings")]
        public Image BaseSkillImage;
        public Image HeadSkillImage;

        public Sprite Back1;
        public Sprite Back3;
        public Sprite Back5;

        public Sprite BaseSkillWhite;
        public Sprite BaseSkillBlack;
        public Sprite HeadSkillWhite;
        public Sprite HeadSkillBlack;

        public Color PumpedColor;
        public Color LockedColor;
        public Color EquippedColor;

        [Header("Content")]
        public Button Button;
        public event Action<NodeWidget> OnClick;
        public Image NodeBackground;
        public Image SkillIcon;
        public Image SelectionFrame;
        public Image LockOverlay;
        public RectTransform DepthContainer;

        private bool _Initialized;
        private DefinitionsContainer _Definitions;
        private CaptainModule _CaptainModule;

        void Start()
        {
            Initialize();
        }

        void OnEnable()
        {
            Initialize();
        }

        /// <summary>
        /// Runs from Start, OnEnable and Refresh, but does its work only once, and only after
        /// Backend.Initialized. Until then each call returns without effect and the next call tries
        /// again.
        /// </summary>
        private void Initialize()
        {
            if (!_Initialized && Backend.Initialized)
            {
                _Initialized = true;
                var sharedLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
                _Definitions = ContainerHolder.Container.Resolve<DefinitionsContainer>();
                _CaptainModule = sharedLogic.GetModule<CaptainModule>();
                // Clears listeners added from script before hooking up the forwarder, so a click
                // raises OnClick once.
                Button.onClick.RemoveAllListeners();
                Button.onClick.AddListener(() =>
                {
                    if (OnClick != null) OnClick(this);
                });
            }
        }

        public void Refresh()
        {
            Initialize();
            // Throws if SkillId has no entry in CaptainSkillDefDict.
            ViewedDef = _Definitions.Defs.CaptainSkillDefDict[SkillId];
            // Order matters: GetBackgroundColor below reads Pumped and Equipped, so these flags
            // must be set before the colour is chosen.
            Pumped = CheckPumped(ViewedDef.DepthMax);
            Locked = CheckLocked(GraphNode);
            Equipped = CheckEquipped(SkillId);

            // DepthMax 1 gives Back1 and 3 gives Back3. Any other value, including 2 or 4, falls
            // through to Back5.
            NodeBackground.sprite = (ViewedDef.DepthMax == 1)? Back1 : (ViewedDef.DepthMax == 3) ? Back3 : Back5;
            NodeBackground.color = GetBackgroundColor(ViewedDef);
            SkillIcon.sprite = Caches.CaptainSkillPreviews.Get(ViewedDef.PreviewIndex);
            LockOverlay.enabled = Locked;

            foreach (var child in DepthContainer.GetComponentsInChildren<Image>())
            {
                Destroy(child.gameObject);
            }
            // ActiveSkils maps a skill id to its equipped depth. TryGetValue leaves 0 when the
            // skill is absent.
            int equipped = 0;
            _CaptainModule.ActiveSkils.TryGetValue(ViewedDef.Id, out equipped);
            // The head pip is added first and is white only at full depth. The base pips that
            // follow light from the far end. With DepthMax 3 and equipped 1, the head is black (1
            // ≠ 3), i=1 needs at least 2 (black) and i=2 needs at least 1 (white).
            Instantiate(HeadSkillImage, DepthContainer).sprite = (equipped == ViewedDef.DepthMax)? HeadSkillWhite : HeadSkillBlack;
            for (int i = 1; i < ViewedDef.DepthMax; i++)
            {
                Instantiate(BaseSkillImage, DepthContainer).sprite = (equipped >= ViewedDef.DepthMax - i)? BaseSkillWhite : BaseSkillBlack;
            }
        }

        public void SetSelected(bool selected)
        {
            SelectionFrame.gameObject.SetActive(selected);
        }

        private bool CheckLocked(GraphTool.GraphNode graphNode)
        {
            // A root node with no parents is never locked. Any other node stays locked until at
            // least one parent skill is in ActiveSkils.
            if (graphNode.Parents.Count == 0)
                return false;
            return !graphNode.Parents.Any(a => CheckEquipped(a.Id));
        }

        private bool CheckEquipped(string skillId)
        {
            return _CaptainModule.ActiveSkils.ContainsKey(skillId);
        }

        private bool CheckPumped(int maxDepth)
        {
            int equipped = 0;
            _CaptainModule.ActiveSkils.TryGetValue(ViewedDef.Id, out equipped);
            return maxDepth == equipped;
        }

        private Color GetBackgroundColor(CaptainSkillDef skillDef)
        {
            // Pumped wins over Equipped. A skill that is neither gets LockedColor, whether or not
            // Locked is true.
            if (Pumped) return PumpedColor;
            if (Equipped) return EquippedColor;
            return LockedColor;
        }
    }
}
