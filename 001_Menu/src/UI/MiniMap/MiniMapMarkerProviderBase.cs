using System;
using System.Collections;
using UnityEngine;

namespace UI.MiniMap
{
    /// <summary>
    /// Puts a minimap marker on its object while GetVisibility allows. The provider registers
    /// itself with MiniMapManager, which re-checks its visibility and hands it a widget when it
    /// becomes visible.
    /// </summary>
    public abstract class MiniMapMarkerProvider : MonoBehaviour
    {
        public abstract Type RequiredMarkerType { get; }

        public bool Visible { get; private set; }

        public event Action<MiniMapMarkerProvider> OnVisibilityChanged;

        public abstract MiniMapMarkerData GetMarkerData();

        public virtual bool GetVisibility()
        {
            return true;
        }

        private void OnEnable()
        {
            StartCoroutine(RegisterTask());
        }

        private void OnDisable()
        {
            Visible = false;
            MiniMapManager.UnregisterProvider(this);
        }

        /// <summary>
        /// Registration waits a frame so that Start, which finds what GetVisibility reads, has run
        /// before the manager first asks.
        /// </summary>
        private IEnumerator RegisterTask()
        {
            yield return null;

            MiniMapManager.RegisterProvider(this);
        }

        /// <summary>
        /// Called by the manager in batches over several frames; it only re-checks visibility, as
        /// the widget reads the data itself every frame.
        /// </summary>
        public void UpdateProvider()
        {
            var visible = GetVisibility();
            if (visible == Visible)
                return;

            Visible = visible;
            if (OnVisibilityChanged != null)
            {
                OnVisibilityChanged(this);
            }
        }
    }
}
