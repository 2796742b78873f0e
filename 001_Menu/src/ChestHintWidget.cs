/*
 * Fades a hint in after a delay, then pulses its opacity until hidden, then fades it out and
 * deactivates the object. Every fade uses smoothstep easing on unscaled time, so fades keep
 * running while the game's time scale is zero.
 */
using UnityEngine;
using System.Collections;

public class ChestHintWidget : MonoBehaviour
{
  private CanvasGroup _CanvasGroup;
  private bool _Visible;
  private float _TargetAlpha;

  private const float FadeTime = 2f;

  private float _MinAlpha = 0.5f;

  private void Awake()
  {
    _CanvasGroup = GetComponent<CanvasGroup>();
  }

  public void Show(float delay)
  {
    // Activated first because a coroutine can only start on an active object.
    gameObject.SetActive(true);
    _CanvasGroup.alpha = 0;
    StartCoroutine(ShowTask(delay));
  }

  public void Hide()
  {
    // An inactive object cannot start the fade-out coroutine. StopAllCoroutines first cancels a
    // running fade-in or pulse.
    if (gameObject.activeInHierarchy)
    {
      StopAllCoroutines();
      StartCoroutine(HideTask());
    }
  }

  private IEnumerator ShowTask(float s)
  {
    yield return new WaitForSecondsRealtime(s);

    var fadeTime = FadeTime;
    var delay = fadeTime;
    while (delay >= 0)
    {
      float t = 1f - delay / fadeTime;
      t = t * t * (3.0f - 2.0f * t);

      _CanvasGroup.alpha = Mathf.Lerp(0, 1, t);

      delay -= Time.unscaledDeltaTime;
      yield return null;
    }

    StartCoroutine(IdleTask());
  }

  private IEnumerator IdleTask()
  {
    float delay = 0;
    // With the 0.5 minimum, each half of the pulse lasts 2 × 0.5 = 1 second.
    var fadeTime = FadeTime * (1 - _MinAlpha);
    while (true)
    {
      delay =  fadeTime;
      while (delay >= 0)
      {
        float t = 1f - delay / fadeTime;
        t = t * t * (3.0f - 2.0f * t);

        _CanvasGroup.alpha = Mathf.Lerp(1, _MinAlpha, t);

        delay -= Time.unscaledDeltaTime;
        yield return null;
      }

      delay = 2 * (1 - _MinAlpha);
      while (delay >= 0)
      {
        float t = 1f - delay / fadeTime;
        t = t * t * (3.0f - 2.0f * t);

        _CanvasGroup.alpha = Mathf.Lerp(_MinAlpha, 1, t);

        delay -= Time.unscaledDeltaTime;
        yield return null;
      }
    }
  }

  private IEnumerator HideTask()
  {
    var alpha = _CanvasGroup.alpha;
    // Fade-out time scales with current opacity: from 0.5 it takes 1 second, and from full opacity
    // 2 seconds.
    var fadeTime = 2f * alpha;
    var delay = fadeTime;
    while (delay >= 0)
    {
      float t = 1f - delay / fadeTime;
      t = t * t * (3.0f - 2.0f * t);

      _CanvasGroup.alpha = Mathf.Lerp(alpha, 0, t);

      delay -= Time.unscaledDeltaTime;
      yield return null;
    }

    gameObject.SetActive(false);
  }
}
