/*
 * Reports presses on this UI element through OnPressedChanged, raising true on pointer down and
 * false on pointer up. TurnArrow listens to it to tint itself while the button is held.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class NavigationButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public Sprite Pressed;

	private Image _Image;
	private NavigationWidget _Owner;

	/// <summary>
	/// Raised with no listeners attached is a no-op, because each handler checks for null before
	/// invoking.
	/// </summary>
	public event Action<bool> OnPressedChanged;

	private void Start()
	{
		_Image = GetComponent<Image>();
		_Owner = GetComponentInParent<NavigationWidget>();
	}

	#region IPointerDown Members

	public void OnPointerDown(PointerEventData eventData)
	{
		if(OnPressedChanged != null)
			OnPressedChanged(true);
	}

	#endregion

	#region IPointerUp Members

	public void OnPointerUp(PointerEventData eventData)
	{
		if(OnPressedChanged != null)
			OnPressedChanged(false);
	}

	#endregion
}
