using UnityEngine;

namespace UI.MiniMap
{
    /// <summary>
    /// A minimap marker drawn for one provider at a time. While its provider is visible it reads
    /// the provider's data every frame; once the provider is hidden or gone it switches itself off,
    /// and MiniMapManager hands it to the next provider of its type.
    /// </summary>
    public abstract class MiniMapMarkerWidget : MonoBehaviour
    {
        private MiniMapMarkerProvider _Provider;

        protected RectTransform RectTransform { get; private set; }

        /// <summary>
        /// A single widget of such a type serves every provider; the last one assigned holds it.
        /// </summary>
        public virtual bool ForceSingle
        {
            get { return false; }
        }

        protected virtual void Awake()
        {
            RectTransform = GetComponent<RectTransform>();
        }

        public void AssignProvider(MiniMapMarkerProvider provider)
        {
            _Provider = provider;
            gameObject.SetActive(true);
        }

        private void LateUpdate()
        {
            // A destroyed provider compares equal to null.
            if (_Provider == null || !_Provider.Visible)
            {
                _Provider = null;
                gameObject.SetActive(false);
                return;
            }

            UpdateMarker(_Provider.GetMarkerData());
        }

        /// <summary>
        /// Places the marker on the map, whose centre is the centre of MapBounds and whose edges
        /// are its Offsets. With a map 400 wide and Offsets 200, a point 50 units right of the
        /// centre sits 50 pixels right of the map centre.
        /// </summary>
        public virtual void UpdateMarker(MiniMapMarkerData data)
        {
            var bounds = SingletonBehaviour<MapBounds>.Instance;
            var scale = SingletonBehaviour<MiniMapManager>.Instance.SizeMap.x / (2 * bounds.Offsets);
            var offset = data.WorldPosition - bounds.transform.position;

            RectTransform.localPosition = new Vector2(
                Vector3.Dot(offset, bounds.transform.right),
                Vector3.Dot(offset, bounds.transform.forward)) * scale;
        }
    }
}
