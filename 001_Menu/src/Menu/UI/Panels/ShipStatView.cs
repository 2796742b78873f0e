using UnityEngine;
using UnityEngine.UI;

namespace Menu.UI.Panels {
	/// <summary>
	/// One ship stat row: the value with the equipped part, the change with the selected part, and
	/// two sliders scaled to the stat's maximum.
	/// </summary>
	public class ShipStatView : MonoBehaviour {
		[Header("Settings")]
		public Text StatName;
		public Text StatBaseValue;
		public Text StatDeltaValue;
		public Slider StatBaseSlider;
		public Slider StatDeltaSlider;
		public Image StatBaseSliderBar;
		public Image StatDeltaSliderBar;

		private string _TrackedStat;

		public void SetTrackedStat(string statName)
		{
			_TrackedStat = statName;
			StatName.text = new LocalizedString(LocalizationConst.StatsNames + _TrackedStat).Value;
		}

		/// <summary>
		/// Part stats add to the base: base Health 1000 with a chassis giving 200 shows 1200.
		/// </summary>
		public void SetTrackedParts(ShipBaseStats baseStats, ShipUpgradeStats currentPart, ShipUpgradeStats trackedPart)
		{
			var b = baseStats.ShipStats.GetRawFieldValue(_TrackedStat);
			var maxValue = (float)ShipMaxStats.Instance.ShipStats.GetRawFieldValue(_TrackedStat);

			var value0 = b + currentPart.ShipStats.GetRawFieldValue(_TrackedStat);
			var value1 = b + trackedPart.ShipStats.GetRawFieldValue(_TrackedStat);
			var delta = value1 - value0;

			StatBaseValue.text = value0.ToString();
			// The format puts "+" on gains, "-" on losses and a blank on zero.
			StatDeltaValue.text = delta.ToString("+#;-#; ");

			// On a loss the sliders swap so the red delta bar spans the lost part, from the new
			// value up to the old.
			var deltaColor = delta < 0 ? ColorConfig.Instance.MenuRedColor : ColorConfig.Instance.MenuGreenColor;
			StatBaseSliderBar.color = Color.white;
			StatDeltaSliderBar.color = deltaColor;
			StatDeltaValue.color = deltaColor;

			StatBaseSlider.value = Mathf.Min(value0, value1) / maxValue;
			StatDeltaSlider.value = Mathf.Max(value0, value1) / maxValue;
		}
	}
}
