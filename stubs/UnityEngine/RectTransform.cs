// Stand-in for the Unity engine's API: RectTransform, the UI transform with anchors, pivot and size. Its rect follows the
// engine's formula from the parent's rect; no layout pass runs.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [NonSerialized] private Vector2 _AnchorMin = new Vector2(0.5f, 0.5f);
        [NonSerialized] private Vector2 _AnchorMax = new Vector2(0.5f, 0.5f);
        [NonSerialized] private Vector2 _SizeDelta = new Vector2(100f, 100f);
        [NonSerialized] private Vector2 _Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        internal void CopyLayout(RectTransform from)
        {
            _AnchorMin = from._AnchorMin;
            _AnchorMax = from._AnchorMax;
            _SizeDelta = from._SizeDelta;
            _Pivot = from._Pivot;
        }

        public Vector2 anchorMin
        {
            get => _AnchorMin;
            set => Resize(() => _AnchorMin = value);
        }

        public Vector2 anchorMax
        {
            get => _AnchorMax;
            set => Resize(() => _AnchorMax = value);
        }

        public Vector2 pivot
        {
            get => _Pivot;
            set => SetKeepingAnchoredPosition(() => _Pivot = value);
        }

        public Vector2 sizeDelta
        {
            get => _SizeDelta;
            set => Resize(() => _SizeDelta = value);
        }

        void SetKeepingAnchoredPosition(Action change)
        {
            Vector2 anchored = anchoredPosition;
            change();
            anchoredPosition = anchored;
        }

        // A change of size is told to the UI behaviours of the object, as the engine does.
        void Resize(Action change)
        {
            Vector2 size = rect.size;
            SetKeepingAnchoredPosition(change);
            if (rect.size == size || _GameObject._IsAsset || !_GameObject.activeInHierarchy)
                return;
            foreach (Component c in _GameObject._Components.ToArray())
                if (c is EventSystems.UIBehaviour ui && ui._Awoken && !ui._Destroyed)
                    Runtime.Call(ui, "OnRectTransformDimensionsChange");
        }

        Rect ParentRect => _Parent is RectTransform p ? p.rect : new Rect(0f, 0f, Screen.width, Screen.height);

        // Where the anchors put the pivot in the parent's local space.
        Vector2 AnchorReference
        {
            get
            {
                Rect parentRect = ParentRect;
                Vector2 anchor = new Vector2(Mathf.LerpUnclamped(_AnchorMin.x, _AnchorMax.x, _Pivot.x), Mathf.LerpUnclamped(_AnchorMin.y, _AnchorMax.y, _Pivot.y));
                return parentRect.position + Vector2.Scale(parentRect.size, anchor);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorReference;
            set
            {
                Vector2 p = value + AnchorReference;
                localPosition = new Vector3(p.x, p.y, localPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentRect.size, _AnchorMax - _AnchorMin) + _SizeDelta;
                return new Rect(-_Pivot.x * size.x, -_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(_SizeDelta, _Pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                _SizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - _Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(_SizeDelta, Vector2.one - _Pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                _SizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, _Pivot);
            }
        }
    }
}
