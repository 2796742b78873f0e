/*
 * Draws rocket readiness with two mirrored pairs of UI images. Reload progress stretches the fill
 * bars, and focus progress slides the arrows; each pair turns ReadyColor once its progress reaches
 * 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class RocketFocusWidget : MonoBehaviour
{
	public Color ReloadingColor;
	public Color ReadyColor;

	public Image Arrow1;
	public Image Arrow2;
	public Image FillBar1;
	public Image FillBar2;

	public void SetReloadProgress(float progress)
	{
		// Horizontal scale follows progress directly, so 0.5 draws the bars at half width.
		FillBar1.transform.localScale = new Vector3(progress, 1, 1);
		FillBar2.transform.localScale = new Vector3(progress, 1, 1);

		FillBar1.color = progress >= 1 ? ReadyColor : ReloadingColor;
		FillBar2.color = progress >= 1 ? ReadyColor : ReloadingColor;
	}

	/// <summary>
	/// Arrow pivot y is -(1 - progress) * 2: progress 0 gives -2, shifting each arrow two of its
	/// own heights up, 0.5 gives -1, and 1 gives 0, its resting place.
	/// </summary>
	public void SetFocusProgress(float progress)
	{
		(Arrow1.transform as RectTransform).pivot = new Vector2(0.5f, -(1 - progress) * 2);
		(Arrow2.transform as RectTransform).pivot = new Vector2(0.5f, -(1 - progress) * 2);

		Arrow1.color = progress >= 1 ? ReadyColor : ReloadingColor;
		Arrow2.color = progress >= 1 ? ReadyColor : ReloadingColor;
	}
}
