/*
 * Sets its own RectTransform's height to the tallest of SizeSources as a Unity layout
 * self-controller. SetDirty waits two frames before requesting a rebuild, so the heights it reads
 * are the sources' settled sizes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Menu.UI.Panels {
	public class UpgradeBlockSizeController : UIBehaviour, ILayoutSelfController {
		public List<RectTransform> SizeSources;

		private RectTransform _RectTransform;

		public RectTransform RectTransform
		{
			get {
				if (_RectTransform == null)
					_RectTransform = GetComponent<RectTransform>();

				return _RectTransform;
			}
		}
		protected override void OnEnable()
		{
			base.OnEnable();
			SetDirty();
		}
		public void SetDirty()
		{
			if (!IsActive())
				return;

			StartCoroutine(DirtyTask());
		}

		private IEnumerator DirtyTask()
		{
			// The two-frame delay lets child layouts finish before this block reads their rects.
			yield return null;
			yield return null;

			LayoutRebuilder.MarkLayoutForRebuild(RectTransform);
		}

		private void ApplyLayout()
		{
			if (Application.isPlaying)
			{
				// SizeSources must hold at least one entry, since Max throws on an empty sequence.
				// A width delta of 0 leaves the width to the anchors.
				var height = SizeSources.Max(a => a.rect.height);
				RectTransform.sizeDelta = new Vector2(0, height);
			}
		}

		public void SetLayoutHorizontal() {}

		public void SetLayoutVertical()
		{
			ApplyLayout();
		}
	}
}
