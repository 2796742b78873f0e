/*
 * Drives a tab button that crossfades between two child CanvasGroups: child 0 shows the selected
 * look at alpha a, and child 1 shows the deselected look at 1 - a. Initialize wires the Button
 * click to the owning TabGroup, which calls SetSelected back on every switch. Pointer down and up
 * give an unselected tab a temporary preview of the selected look. Each Animate call stops the
 * previous coroutine and eases alpha toward the new target.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tools.UI
{
    public class TabSwitch : MonoBehaviour
    {
        public TabGroup Owner    { get; set; }
        public int      TabIndex { get; set; }

        public const float AlphaSigma = 0.001f;
        public const float Damping    = 15f;

        public bool Selected { get; private set; }
        public Button TargetButton { get; private set; }

        private CanvasGroup _SelectedCanvasGroup;
        private CanvasGroup _DeselectedCanvasGroup;
        private bool        _Initialized;
        private float       _TargetAlpha;
        private float       _CurrentAlpha;

        private Coroutine   _AnimationTask;

        private void Start()
        {
            Initialize();
        }

        /// <summary>
        /// It is public and guarded by _Initialized because TabGroup can call SetSelected, and so
        /// Initialize, before this object's Start; the guard stops listeners being added twice. It
        /// needs a Button, an EventTrigger and two children with CanvasGroups.
        /// </summary>
        public void Initialize()
        {
            if ( !_Initialized )
            {
                TargetButton = GetComponent<Button>();
                // Owner and TabIndex are read when the click happens, not when the listener is
                // added, so they only need to be set by then.
                TargetButton.onClick.AddListener( () => Owner.SetSelectedTab( TabIndex ) );

                _SelectedCanvasGroup = transform.GetChild( 0 ).GetComponent<CanvasGroup>();
                _DeselectedCanvasGroup = transform.GetChild( 1 ).GetComponent<CanvasGroup>();

                // _TargetAlpha is still 0 here, because Animate is only reached after Initialize,
                // so the switch starts with the deselected look.
                _CurrentAlpha = _TargetAlpha;
                SetAnimationValues( _CurrentAlpha );

                EventTrigger trigger = GetComponent<EventTrigger>();

                EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry();
                EventTrigger.Entry pointerUpEntry = new EventTrigger.Entry();

                pointerDownEntry.callback.AddListener( data => OnPointerDown( data ) );
                pointerUpEntry.callback.AddListener( data => OnPointerUp( data ) );

                pointerDownEntry.eventID = EventTriggerType.PointerDown;
                pointerUpEntry.eventID = EventTriggerType.PointerUp;

                trigger.triggers.Add( pointerDownEntry );
                trigger.triggers.Add( pointerUpEntry );

                _Initialized = true;
            }
        }

        void OnPointerDown( BaseEventData data )
        {
            // Selected tabs ignore presses, so the preview never overrides the selected look.
            if ( !Selected )
            {
                Animate( 1f );
            }
        }

        void OnPointerUp( BaseEventData data )
        {
            if ( !Selected )
            {
                Animate( 0f );
            }
        }

        public void SetSelected( bool selected,
                                 bool immediate = false )
        {
            Initialize();

            Selected = selected;
            Animate( selected ? 1 : 0,
                immediate );
        }

        private void Animate( float target,
                              bool  immediate = false )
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
                _AnimationTask = StartCoroutine( AnimationTask() );
            }
        }

        private System.Collections.IEnumerator AnimationTask()
        {
            while ( Mathf.Abs( _TargetAlpha - _CurrentAlpha ) > AlphaSigma )
            {
                yield return null;

                _CurrentAlpha = Mathf.Lerp( _CurrentAlpha,
                    _TargetAlpha,
                    Time.unscaledDeltaTime * Damping );
                SetAnimationValues( _CurrentAlpha );
            }

            SetAnimationValues( _TargetAlpha );
        }

        private void SetAnimationValues( float alpha )
        {
            // Both groups are reactivated first, since an earlier call may have hidden one. After
            // that, only a fully transparent group is hidden, and between 0 and 1 both stay
            // visible.
            _SelectedCanvasGroup.gameObject.SetActive( true );
            _DeselectedCanvasGroup.gameObject.SetActive( true );

            _SelectedCanvasGroup.alpha   = alpha;
            _DeselectedCanvasGroup.alpha = 1 - alpha;

            if ( alpha == 0 )
            {
                _SelectedCanvasGroup.gameObject.SetActive( false );
            }

            if ( alpha == 1 )
            {
                _DeselectedCanvasGroup.gameObject.SetActive( false );
            }
        }
    }
}
