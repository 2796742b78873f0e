/*
 * Fades a tab's content panel through the CanvasGroup on its own object, easing alpha toward 1
 * when selected and toward 0 when not, and deactivating the object once alpha is exactly 0. Each
 * Animate call stops the running coroutine, so only the latest target counts.
 */
using UnityEngine;

namespace Tools.UI
{
    public class TabContent : MonoBehaviour
    {
        public const float AlphaSigma = 0.001f;
        public const float Damping    = 15f;

        public bool Selected { get; private set; }

        private CanvasGroup _CanvasGroup;
        private bool        _Initialized;
        private float       _TargetAlpha;
        private float       _CurrentAlpha;

        private Coroutine   _AnimationTask;

        void Start()
        {
            Initialize();
        }

        private void Initialize()
        {
            if ( !_Initialized )
            {
                // Runs once, on first init, and snaps the panel to its anchor.
                GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                _CanvasGroup = GetComponent<CanvasGroup>();
                _Initialized = true;
            }
        }

        public void SetSelected( bool selected, bool immediate = false )
        {
            Initialize();

            Selected = selected;
            Animate( selected ? 1 : 0,
                immediate );
        }

        private void Animate( float target,
            bool immediate = false )
        {
            _TargetAlpha = target;

            if ( _AnimationTask != null )
            {
                StopCoroutine( _AnimationTask );
            }

            if ( immediate )
            {
                _CurrentAlpha = _TargetAlpha;
                SetAnimationValues( _CurrentAlpha );
            }
            else
            {
                // Coroutines cannot start on an inactive GameObject, and an earlier fade to 0
                // deactivates it, so it is reactivated first.
                gameObject.SetActive( true );
                _AnimationTask = StartCoroutine( AnimationTask() );
            }
        }

        private System.Collections.IEnumerator AnimationTask()
        {
            while ( Mathf.Abs( _TargetAlpha - _CurrentAlpha ) > AlphaSigma )
            {
                yield return null;

                // Each frame closes the fraction unscaledDeltaTime*Damping of the remaining gap,
                // clamped to 1 by Lerp, so timeScale has no effect; at 60 fps that is 0.25, and a
                // fade from 1 to 0 takes about 24 frames to get within AlphaSigma.
                _CurrentAlpha = Mathf.Lerp( _CurrentAlpha,
                    _TargetAlpha,
                    Time.unscaledDeltaTime * Damping );
                SetAnimationValues( _CurrentAlpha );
            }

            // Snaps to the exact target so that the alpha == 0 test can deactivate the panel.
            SetAnimationValues( _TargetAlpha );
        }

        private void SetAnimationValues( float alpha )
        {
            if ( alpha == 0 )
            {
                _CanvasGroup.gameObject.SetActive( false );
            }
            else
            {
                _CanvasGroup.gameObject.SetActive( true );
            }

            _CanvasGroup.alpha = alpha;
        }
    }
}
