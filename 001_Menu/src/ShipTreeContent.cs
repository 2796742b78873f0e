/*
 * Manages the ship tree: it collects every ShipNodeWidget under it, marks each as a tree element,
 * hooks its click and initializes it. It then selects the first node. Initialization is tried in
 * Awake and again in OnEnable, and runs once only after the backend is ready. A click makes the
 * clicked node selected and shows the selection frame on that node only; listeners are told
 * through OnSelectedNodeChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShipTreeContent : MonoBehaviour
{
    private ShipNodeWidget _SelectedNode;
    private List<ShipNodeWidget> _ShipNodes;
    private bool _Initialized;

    public event Action<ShipNodeWidget> OnSelectedNodeChanged;

    public ShipNodeWidget SelectedNode
    {
        get
        {
            return _SelectedNode;
        }

        set
        {
            // Setting the same node again raises no event.
            if (_SelectedNode != value)
            {
                _SelectedNode = value;

                if (OnSelectedNodeChanged != null)
                    OnSelectedNodeChanged(_SelectedNode);
            }
        }
    }

    private void Awake()
    {
        // If the backend is not ready yet, the attempt in OnEnable can complete it later.
        Initialize();
    }

    private void OnEnable()
    {
        Initialize();
    }

    private void Initialize()
    {
        if (!_Initialized)
        {
            if (Backend.Initialized)
            {
                _Initialized = true;
                _ShipNodes = new List<ShipNodeWidget>();
                GetComponentsInChildren(_ShipNodes);
                foreach (var item in _ShipNodes)
                {
                    // Set before Initialize because the node reads this flag while initializing,
                    // for the badge and background.
                    item.ShipTreeElement = true;
                    item.OnClick += OnShipElementClick;
                    item.Initialize();
                }
                // Requires at least one node; First throws on an empty list.
                SelectedNode = _ShipNodes.First();
                RefreshSelection();
            }
        }
    }

    private void OnShipElementClick(ShipNodeWidget element)
    {
        SelectedNode = element;
        RefreshSelection();
    }

    private void RefreshSelection()
    {
        for (var i = 0; i < _ShipNodes.Count; i++)
            _ShipNodes[i].SetSelected(_ShipNodes[i] == SelectedNode);
    }
}
