/*
 * Gives a UI element press feedback: pressing fades a CanvasGroup in and grows the transform
 * toward MaxScale, and releasing fades it out and shrinks it back. Start adds pointer-down and
 * pointer-up entries to the EventTrigger on the same object. Each entry sets a new target alpha
 * and restarts a single coroutine. That coroutine eases _CurrentAlpha toward the target frame by
 * frame, and SetAnimationValues turns that one alpha into both opacity and scale.
 */
using System.Collections;
using Tools.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Tools.UI
{
    public class AnimateButtonClick : MonoBehaviour
    {
        /// <summary>
        /// Stop distance: the easing loop ends once alpha is within this much of the target, then
        /// snaps to it.
        /// </summary>
        public const float AlphaSigma = 0.001f;
        /// <summary>
        /// Multiplied by Time.deltaTime to give the Lerp factor; at 60 fps that is about 0.42, so
        /// each frame closes roughly 42% of the remaining gap, and Mathf.Lerp clamps the factor to
        /// 1 below 25 fps, reaching the target in one step.
        /// </summary>
        public const float Damping = 25.0f;

        public CanvasGroup CanvasGroup;
        public float MaxScale = 1.1f;

        private float _TargetAlpha;
        private float _CurrentAlpha;
        private Vector3 _InitialScale;
        private Coroutine _AnimationTask;

        void Start()
        {
            // Base scale captured once; every later scale is this times a factor between 1 and
            // MaxScale.
            _InitialScale = transform.localScale;
            // _TargetAlpha still holds its default 0 here, so the element starts transparent at
            // its base scale.
            _CurrentAlpha = _TargetAlpha;

            SetAnimationValues(_CurrentAlpha);

            // Needs an EventTrigger on the same object; the entries are appended, so existing
            // triggers stay.
            EventTrigger trigger = GetComponent<EventTrigger>();

            EventTrigger.Entry pointerDown = new EventTrigger.Entry();
            EventTrigger.Entry pointerUp = new EventTrigger.Entry();

            pointerDown.callback.AddListener(OnPointerDown);
            pointerUp.callback.AddListener(OnPointerUp);

            pointerDown.eventID = EventTriggerType.PointerDown;
            pointerUp.eventID = EventTriggerType.PointerUp;

            trigger.triggers.Add(pointerDown);
            trigger.triggers.Add(pointerUp);
        }

        void OnPointerDown(BaseEventData data)
        {
            Animate(1.0f);
        }

        void OnPointerUp(BaseEventData data)
        {
            Animate(0.0f);
        }

        private void Animate(float target)
        {
            _TargetAlpha = target;

            // Only one easing coroutine runs at a time; a new press or release stops the old one
            // and continues from the current alpha.
            if (_AnimationTask != null)
            {
                StopCoroutine(_AnimationTask);
            }

            _AnimationTask = StartCoroutine(AnimationTask());
        }

        private IEnumerator AnimationTask()
        {
            while (Mathf.Abs(_TargetAlpha - _CurrentAlpha) > AlphaSigma)
            {
                yield return null;

                _CurrentAlpha = Mathf.Lerp(_CurrentAlpha, _TargetAlpha, Time.deltaTime * Damping);

                SetAnimationValues(_CurrentAlpha);
            }

            SetAnimationValues(_TargetAlpha);
        }

        private void SetAnimationValues(float alpha)
        {
            CanvasGroup.alpha = alpha;
            // Alpha 0 gives the base scale and alpha 1 gives MaxScale times it; alpha 0.5 with
            // MaxScale 1.1 gives 1.05.
            transform.localScale = _InitialScale * Mathf.Lerp(1.0f, MaxScale, alpha);
        }
    }
}
