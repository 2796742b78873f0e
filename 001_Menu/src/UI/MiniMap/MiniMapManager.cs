/*
 * Owns the minimap. A static list tracks every registered marker provider, each visible provider
 * is paired with a pooled widget of the type it asks for, and a coroutine started on enable polls
 * all providers. Widgets are created under the mask and reused when they are inactive or marked
 * ForceSingle. Draw order comes from sibling-index bands (dead ships, control points, allied
 * ships, then the camera-followed ship), which is why the mask is padded with empty slots.
 * ResetWidgets destroys all widgets and reassigns every provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tools;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MiniMap
{
    public class MiniMapManager : SingletonBehaviour<MiniMapManager>
    {
        /// <summary>
        /// Later UI siblings draw on top, so the local-player band covers allied markers, which
        /// cover control points, which cover dead ships.
        /// </summary>
        public const int DeadIndexMin = 100;
        public const int DeadIndexMax = 199;
        public const int ControlPointIndexMin = 200;
        public const int ControlPointIndexMax = 299;
        public const int AlliedIndexMin = 300;
        public const int AlliedIndexMax = 399;
        public const int LocalPlayerIndexMin = 400;
        public const int LocalPlayerIndexMax = 499;
        
        public Vector2 SizeMap
        {
            // The pixel size of the background image's rect; widgets divide its width by the map's
            // world extent to scale world distances.
            get { return _MapBackGroundImage.rectTransform.rect.size; }
        }

        private List<MiniMapMarkerWidget> _MarkerWidgets = new List<MiniMapMarkerWidget>();
        private RawImage _MapBackGroundImage;
        private Mask _Mask;

        protected override void Awake()
        {
            base.Awake();
            _MapBackGroundImage = GetComponent<RawImage>();
            _Mask = GetComponentInChildren<Mask>();
            // The bands are sibling indices, so the mask holds an empty slot for each index up to
            // the last band; with fewer children every index would clamp to the last one.
            while (_Mask.transform.childCount <= LocalPlayerIndexMax)
            {
                new GameObject("Slot", typeof(RectTransform)).transform.SetParent(_Mask.transform, false);
            }
        }

        private void Start()
        {
            _MapBackGroundImage.texture = SingletonBehaviour<BakedData>.Instance.MinimapTexture;
        }

        public static void ResetWidgets()
        {
            // Widgets are destroyed immediately and the list is replaced; then each provider is
            // run through the visibility handler again so that visible ones get new widgets.
            SingletonBehaviour<MiniMapManager>.Instance._MarkerWidgets.ForEach(a => DestroyImmediate(a.gameObject));
            SingletonBehaviour<MiniMapManager>.Instance._MarkerWidgets = new List<MiniMapMarkerWidget>();
            _MarkerProviders.ForEach(a => OnProviderVisibilityChanged(a));
        }

        #region Register/Unregister/OnProviderVisibilityChanged

        /// <summary>
        /// Static, so the list is shared across manager instances and registration touches it
        /// without going through an instance.
        /// </summary>
        private static List<MiniMapMarkerProvider> _MarkerProviders = new List<MiniMapMarkerProvider>();

        public static void RegisterProvider(MiniMapMarkerProvider provider)
        {
            _MarkerProviders.Add(provider);
            provider.OnVisibilityChanged += OnProviderVisibilityChanged;
            // Called once at registration so a provider that is already visible gets a widget
            // without waiting for a visibility change.
            OnProviderVisibilityChanged(provider);
        }

        public static void UnregisterProvider(MiniMapMarkerProvider provider)
        {
            _MarkerProviders.Remove(provider);
            provider.OnVisibilityChanged -= OnProviderVisibilityChanged;
        }

        private static void OnProviderVisibilityChanged(MiniMapMarkerProvider provider)
        {
            // Hidden providers get no action here; this method does not release their widget.
            if (provider.Visible)
            {
                SingletonBehaviour<MiniMapManager>.Instance.GetMarker(provider.RequiredMarkerType).AssignProvider(provider);
            }
        }

        #endregion

        private MiniMapMarkerWidget GetMarker(Type t)
        {
            // An inactive widget of the type is reused; a ForceSingle widget is returned even
            // while active, so providers of that type share it.
            MiniMapMarkerWidget markerWidget = _MarkerWidgets.FirstOrDefault(a => (a.ForceSingle || !a.gameObject.activeSelf) && a.GetType() == t);
            if (markerWidget == null)
            {
                markerWidget = AddMarker(t);
            }
            return markerWidget;
        }

        private MiniMapMarkerWidget AddMarker(Type type)
        {
            // Made under the mask, which clips markers to the map, so that a widget taking its
            // band's sibling index on Awake takes it among the markers. Scale is reset to the map's.
            MiniMapMarkerWidget obj = Instantiate(MiniMapMarkerResourcesCache.GetMarker(type), _Mask.transform);
            obj.transform.SetParent(_Mask.transform);
            obj.transform.localScale = Vector3.one;
            _MarkerWidgets.Add(obj);
            return obj;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The coroutine is bound to this component, so disabling the manager stops it and each
            // enable starts a new one.
            StartCoroutine(UpdateMarkerProviders());
        }

        private static IEnumerator UpdateMarkerProviders()
        {
            while (true)
            {
                for (int i = 0; i < _MarkerProviders.Count; i++)
                {
                    _MarkerProviders[i].UpdateProvider();
                    // Yields after providers 0, 50, 100 and so on. With 120 providers one pass
                    // spans four frames: provider 0, then 1–50, then 51–100, then 101–119 followed
                    // by the end-of-pass yield.
                    if (i % 50 == 0) yield return null;
                }
                yield return null;
            }
        }
    }
}
