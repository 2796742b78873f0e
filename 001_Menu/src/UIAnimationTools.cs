/*
 * Fades a CanvasGroup in or out linearly as a static coroutine that the caller runs with
 * StartCoroutine; a fade-out ends with the object deactivated.
 */
using UnityEngine;

using System.Collections;

public class UIAnimationTools : MonoBehaviour
{
    public const float DefaultFadeDuration = 0.25f;

    public static IEnumerator ActivateCanvasGroup( CanvasGroup canvasGroup,
                                                   bool        activate,
                                                   float       duration = DefaultFadeDuration )
    {
        // Fading out an object that is already inactive does nothing.
        if ( !canvasGroup.gameObject.GetActive() )
        {
            if ( activate )
            {
                canvasGroup.gameObject.SetActive( true );
            }
            else
            {
                yield break;
            }
        }

        float targetAlpha = activate ? 1f : 0f;
        // Alpha changes by 1/duration per second of unscaled time; with the default 0.25 that is 4
        // per second, about 15 frames at 60 fps.
        float modifier    = ( activate ? 1f : -1f ) / duration;

        if ( activate )
        {
            canvasGroup.alpha = 0f;
        }

        while ( activate ? canvasGroup.alpha < targetAlpha : canvasGroup.alpha > targetAlpha )
        {
            yield return new WaitForEndOfFrame();
            canvasGroup.alpha += modifier * Time.unscaledDeltaTime;
        }

        canvasGroup.alpha = targetAlpha;

        if ( !activate )
        {
            canvasGroup.gameObject.SetActive( false );
        }
    }
}
