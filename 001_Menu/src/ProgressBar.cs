/*
 * Slides a bar inside its frame by moving the SlideBar pivot according to a 0 to 1 Value. Setting
 * Value redraws at once, and a resize of the rect redraws again while the component is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

[SelectionBase, ExecuteInEditMode, DisallowMultipleComponent]
public class ProgressBar : UIBehaviour
{
	public RectTransform SlideBar;

	[Range(0, 1), SerializeField]
	private float _Value;

	[Interval(0, 1)]
	public Vector2 PivotRange = new Vector2(0, 1);

	public float Value
	{
		get { return _Value; }
		set
		{
			_Value = value;
			UpdateVisuals();
		}
	}

	#region UIBehaviour Methods

	protected override void OnRectTransformDimensionsChange()
	{
		base.OnRectTransformDimensionsChange();
		if (IsActive())
			UpdateVisuals();
	}

	#endregion

	private void UpdateCachedReferences()
	{}

	/// <summary>
	/// Pivot x is 1 minus Value mapped through PivotRange, so a larger mapped value moves the pivot
	/// toward the left edge; pivot y stays centred at 0.5.
	/// </summary>
	private void UpdateVisuals()
	{
		if (!Application.isPlaying)
			UpdateCachedReferences();

		if (SlideBar != null)
			SlideBar.pivot = new Vector2((1 - Utils.GetMapValue(PivotRange, Value)), 0.5f);
	}
}
