using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Markers
{
    /// <summary>
    /// Puts a screen marker over its object while GetVisibility allows. No scene object manages
    /// the markers, so each provider checks its own visibility every frame and takes a widget of
    /// RequiredMarkerType from a shared pool when it becomes visible.
    /// </summary>
    public abstract class MarkerProvider : MonoBehaviour
    {
        /// <summary>
        /// Widget prefabs, one per widget type. A prefab is found by the type of its widget, not by
        /// its name.
        /// </summary>
        private static readonly WidgetCache _WidgetPrefabs = new WidgetCache("Prefabs/Markers/Widgets");

        private static readonly List<MarkerWidget> _Widgets = new List<MarkerWidget>();

        /// <summary>
        /// A screen overlay canvas made on first need; it belongs to the scene, so it and its
        /// widgets go with it.
        /// </summary>
        private static RectTransform _WidgetsRoot;

        public abstract Type RequiredMarkerType { get; }

        public bool Visible { get; private set; }

        public event Action<MarkerProvider> OnVisibilityChanged;

        public abstract MarkerData GetMarkerData();

        public virtual bool GetVisibility()
        {
            return true;
        }

        private void OnEnable()
        {
            StartCoroutine(UpdateVisibilityTask());
        }

        private void OnDisable()
        {
            Visible = false;
        }

        /// <summary>
        /// Providers that do not belong to the scene destroy themselves in Start, which may run a
        /// frame after OnEnable; skipping that frame means such a provider never asks for a widget.
        /// </summary>
        private IEnumerator UpdateVisibilityTask()
        {
            yield return null;

            while (true)
            {
                yield return null;

                var visible = GetVisibility();
                if (visible == Visible)
                    continue;

                Visible = visible;
                if (visible)
                {
                    GetMarker(RequiredMarkerType).AssignProvider(this);
                }

                if (OnVisibilityChanged != null)
                {
                    OnVisibilityChanged(this);
                }
            }
        }

        /// <summary>
        /// Reuses a hidden widget of exactly this type, or the single one of a ForceSingle type, and
        /// makes a new one only when there is none.
        /// </summary>
        private static MarkerWidget GetMarker(Type type)
        {
            // Widgets of an unloaded scene are destroyed and compare equal to null.
            _Widgets.RemoveAll(a => a == null);

            var widget = _Widgets.FirstOrDefault(a => (a.ForceSingle || !a.gameObject.activeSelf) && a.GetType() == type);
            if (widget == null)
            {
                if (_WidgetsRoot == null)
                {
                    _WidgetsRoot = new GameObject("Markers", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster)).GetComponent<RectTransform>();
                }

                widget = Instantiate(_WidgetPrefabs.Get(type), _WidgetsRoot);
                _Widgets.Add(widget);
            }
            return widget;
        }

        private class WidgetCache : ResourceCache<Type, MarkerWidget>
        {
            public WidgetCache(string path) : base(path) { }

            protected override Type RestoreKey(MarkerWidget value, int index)
            {
                return value.GetType();
            }
        }
    }
}
