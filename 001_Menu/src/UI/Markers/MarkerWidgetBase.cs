using UnityEngine;

namespace UI.Markers
{
    /// <summary>
    /// A screen marker drawn for one provider at a time. While its provider is visible it reads the
    /// provider's data every frame; once the provider is hidden or gone it switches itself off and
    /// waits to be handed to the next provider of its type.
    /// </summary>
    public abstract class MarkerWidget : MonoBehaviour
    {
        private MarkerProvider _Provider;

        protected RectTransform RectTransform { get; private set; }

        /// <summary>
        /// A single widget of such a type serves every provider; the last one to become visible
        /// holds it.
        /// </summary>
        public virtual bool ForceSingle
        {
            get { return false; }
        }

        protected virtual void Awake()
        {
            RectTransform = GetComponent<RectTransform>();
        }

        protected virtual void OnEnable()
        {
        }

        internal void AssignProvider(MarkerProvider provider)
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

        public virtual void UpdateMarker(MarkerData data)
        {
            RectTransform.localPosition = TransformPosition(data.WorldPosition);
        }

        /// <summary>
        /// The point on the parent rect where the world position shows, measured from its centre:
        /// the screen centre is (0, 0) and the right edge is half the width.
        /// </summary>
        protected virtual Vector2 TransformPosition(Vector3 position)
        {
            var parentRect = (RectTransform.parent as RectTransform).rect;
            var viewportPosition = Camera.main.WorldToViewportPoint(position);

            return new Vector2(
                parentRect.width * (viewportPosition.x - 0.5f),
                parentRect.height * (viewportPosition.y - 0.5f));
        }
    }
}
