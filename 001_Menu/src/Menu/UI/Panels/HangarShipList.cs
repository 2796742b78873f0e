/*
 * Builds the hangar's horizontal list in this order: owned ship nodes, an optional ship offer
 * preview, one placeholder per empty slot, and a slot purchase node. Setup waits for the backend,
 * then subscribes to hangar changes, selection changes and IAP initialization. Hangar and IAP
 * events only set a dirty flag, and Update rebuilds the whole list on the next frame. MarkDirty
 * also compares owned ships with a cached id set, so a newly added ship gets selected unless an
 * upgrade panel is open. After each rebuild, a coroutine waits for the end of the frame and
 * scrolls the parent ScrollRect toward the selected ship.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tools;
using CommonProtocol;
using IAP;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.SharedLogicBase;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;

namespace Menu.UI.Panels
{
    public class HangarShipList : MonoBehaviour
    {
        /// <summary>
        /// Owned ship ids as of the last refresh; MarkDirty compares against this set to spot a
        /// ship that was not there before.
        /// </summary>
        private readonly HashSet<string> _Ships = new HashSet<string>();

        [Header("Elements")]
        public ShipNodeWidget ShipNode;
        public RectTransform BuyShipNode;
        public RectTransform BuySlotNode;

        /// <summary>
        /// Set by event handlers and cleared in RefreshContent, so several events in one frame
        /// still lead to a single rebuild.
        /// </summary>
        private bool _Dirty;
        private bool _Initialized;
        private ShipModule _ShipModule;
        private List<ShipNodeWidget> _ViewedShipNodes;
        private string _SelectedShipId;
        /// <summary>
        /// Node count at the last scroll; UpdateScoll only scrolls when the count has changed, so
        /// rebuilds with the same count keep the current scroll position.
        /// </summary>
        private int countShips;
        private IAPManager _IAPManager;


        #region Mono Behaviour

        private void Start()
        {
            if (Backend.Initialized) {
                Initialize();
            }
            else {
                // Initialize removes itself from this event once it runs.
                Backend.OnInitialized += Initialize;
            }
        }

        private void OnEnable()
        {
            // Before Initialize, _ViewedShipNodes is null and the coroutine returns at once.
            StartCoroutine(UpdateScoll());
        }

        private void OnDestroy()
        {
            // The other handlers exist only after Initialize, which is also when _ShipModule gets
            // set, hence the check below.
            Backend.OnInitialized -= Initialize;
            if (_ShipModule != null) {
                _IAPManager.OnInitializeFinished -= MarkDirty;
                _ShipModule.OnHangarChanged.Unsubscribe(MarkDirty);
                _ShipModule.OnSelectedShipChanged.Unsubscribe(RefreshSelection);
            }
        }

        private void Initialize()
        {
            // Makes a second call do nothing, whichever path it comes from.
            if (!_Initialized) {
                _Initialized = true;
                Backend.OnInitialized -= Initialize;
                _ViewedShipNodes = new List<ShipNodeWidget>();
                _IAPManager = ContainerHolder.Container.Resolve<IAPManager>();
                _ShipModule = Backend.SharedLogic.GetModule<ShipModule>();
                _IAPManager.OnInitializeFinished += MarkDirty;
                _ShipModule.OnHangarChanged.Subscribe(MarkDirty);
                _ShipModule.OnSelectedShipChanged.Subscribe(RefreshSelection);
                RefreshShipsHashSet();
                RefreshContent();
                RefreshSelection();
                // The OnEnable coroutine ran before any nodes existed, so scrolling is started
                // again now that they do.
                StartCoroutine(UpdateScoll());
            }
        }
        
        void Update()
        {
            if (_Dirty) {
                RefreshContent();
                StartCoroutine(UpdateScoll());
            }
        }

        #endregion

        private void MarkDirty()
        {
            // In either upgrade panel, only the cache is refreshed and the selection is left
            // alone.
            bool shipSelectUpgradePanel = SingletonBehaviour<UIManager>.Instance.CurrentPanel.name == "ShipSelectUpgradePanel";
            bool shipUpgradePanel = SingletonBehaviour<UIManager>.Instance.CurrentPanel.name == "ShipUpgradePanel";
            _Dirty = true;
            if (shipUpgradePanel || shipSelectUpgradePanel) {
                RefreshShipsHashSet();
            }
            else {
                var ownedShips = _ShipModule.OwnedShips;
                string lastAddedShip = string.Empty;
                // Takes the first owned ship missing from the cache; for example, a cache of {A,
                // B} and owned ships A, B, C selects C. If several ships were added, only one is
                // selected.
                foreach (var ship in ownedShips) {
                    if (!_Ships.Contains(ship.ShipModelID)) {
                        lastAddedShip = ship.ShipModelID;
                        break;
                    }
                }
                // The cache is updated before SelectShip, so a later MarkDirty finds no new ship
                // and does not select it again.
                RefreshShipsHashSet();
                if (!string.IsNullOrEmpty(lastAddedShip)) {
                    SharedLogicCommand.ShipModule.SelectShip(lastAddedShip);
                }
            }
        }
        
        private void RefreshShipsHashSet()
        {
            // Rebuilt from scratch so that removed ships drop out as well.
            _Ships.Clear();
            _ShipModule.OwnedShips.ForEach(x => {_Ships.Add(x.ShipModelID);});
        }

        private void RefreshContent()
        {
            ClearContent();
            FillContent();
            RefreshSelection();
            _Dirty = false;
        }

        private void RefreshSelection()
        {
            // Syncs _SelectedShipId with the module so the owned-ship click handler can tell when
            // an offer preview was selected locally.
            _SelectedShipId = _ShipModule.SelectedShipID;
            foreach (ShipNodeWidget node in _ViewedShipNodes) {
                node.SetSelected(node.ShipId == _ShipModule.SelectedShipID);
            }
        }

        /// <summary>
        /// Changes selection only in this view without telling ShipModule; used for the offer
        /// preview, which is not an owned ship.
        /// </summary>
        private void SetSelected(ShipNodeWidget selected)
        {
            _SelectedShipId = selected.ShipId;
            foreach (ShipNodeWidget node in _ViewedShipNodes) {
                node.SetSelected(node == selected);
            }
        }

        private IEnumerator UpdateScoll()
        {
            if (_ViewedShipNodes == null || countShips == _ViewedShipNodes.Count) { 
                yield break;
            }
            // Destroy takes effect after the current Update loop, so waiting lets childCount count
            // only the new wrappers.
            yield return new WaitForEndOfFrame();

            countShips = _ViewedShipNodes.Count;

            if (transform.childCount > 0) {
                // FindIndex gives -1 if the selected ship has no node. With 10 children, index 3
                // gives 0.3, which is at most 0.4, so the value becomes 2 and scrolls to 0.2.
                // Index 7 becomes 8, giving 0.8. A value of -1 becomes -2 and clamps to 0.
                float scrollPos = _ViewedShipNodes.FindIndex(x => x.ShipId == _ShipModule.SelectedShip.ShipModelID);
                scrollPos += (scrollPos / transform.childCount) <= 0.4f ? -1 : 1;
                GetComponentInParent<ScrollRect>().horizontalNormalizedPosition = Mathf.Clamp01(scrollPos / transform.childCount);
            }
        }

        private void ClearContent()
        {
            _ViewedShipNodes.Clear();
            for (int i = 0; i < transform.childCount; i++) {
                // Destroy is deferred, so childCount does not shrink during this loop and every
                // wrapper is reached.
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        private void FillContent()
        {
            // Owned ships are ordered by tier, then by ship type, from the ship definitions.
            var ownedShips = 
                _ShipModule.OwnedShips
                    .OrderBy(a => SingletonBehaviour<DefinitionsContainer>.Instance.Defs.ShipDefDict[a.ShipModelID].Tier)
                    .ThenBy(a => SingletonBehaviour<DefinitionsContainer>.Instance.Defs.ShipDefDict[a.ShipModelID].ShipType)
                    .ToList();
            int shipCount = ownedShips.Count;
            int slotCount = _ShipModule.OwnedSlotCount;
            for (int i = 0; i < shipCount; i++) {
                var node = SpawnContentItem(ShipNode);
                node.ShipId = ownedShips[i].ShipModelID;
                _ViewedShipNodes.Add(node);
                node.OnClick += (ShipNodeWidget a) => {
                    // If an offer preview was selected locally, the view and hangar data are reset
                    // to the real ship first; SelectShip is sent in every case.
                    if (_SelectedShipId != _ShipModule.SelectedShipID) {
                        RefreshSelection();
                        SingletonBehaviour<HangarController>.Instance.ResetShipData();
                        SingletonBehaviour<HangarController>.Instance.RefreshShipView();
                    }
                    SharedLogicCommand.ShipModule.SelectShip(a.ShipId);
                };

                node.Initialize();
            }

            // The offer preview sits after the owned ships and before the empty slots.
            SpawnShipOfferItem();

            // One placeholder per free slot; when slotCount is not greater than shipCount, none
            // are added.
            for (int i = 0; i < slotCount - shipCount; i++) {
                SpawnContentItem(BuyShipNode);
            }
            SpawnContentItem(BuySlotNode);
        }

        private void SpawnShipOfferItem()
        {
            // The offer appears only once IAP is initialized; that event marks the list dirty, so
            // the offer shows up on the following rebuild.
            if (_IAPManager.Initialized) {
                var offer = SingletonScriptableObject<ShipOfferPreviewConfig>.Instance.GetRandomOffer();
                if (offer != null) {
                    var fakeShipData = SingletonScriptableObject<ShipOfferPreviewConfig>.Instance.GetShipData(offer);
                    var node = SpawnContentItem(ShipNode);
                    node.ShipId = offer.ShipId;
                    node.HangarOfferElement = true;
                    _ViewedShipNodes.Add(node);
                    // The preview node only changes local selection and shows offer ship data in
                    // the hangar; nothing is sent to ShipModule.
                    node.OnClick += (ShipNodeWidget _) => {
                        SetSelected(node);
                        SingletonBehaviour<HangarController>.Instance.SetShipData(fakeShipData);
                        SingletonBehaviour<HangarController>.Instance.RefreshShipView();
                    };
                    node.Initialize();
                }
            }
            
        }

        private T SpawnContentItem<T>(T item) where T : UnityEngine.Object
        {
            // Each item gets its own 245-wide wrapper as a direct child, so ClearContent destroys
            // the wrappers together with their items.
            var wrapper = new GameObject("ContentItemWrapper", typeof(RectTransform)).GetComponent<RectTransform>();
            wrapper.SetParent(transform);
            wrapper.sizeDelta = new Vector2(245f, 0f);
            wrapper.localScale = Vector3.one;
            var result = Instantiate(item, Vector3.zero, Quaternion.identity, wrapper.transform);
            result.name = result.name.RemoveClonePostfix();
            return result;
        }
    }
}
