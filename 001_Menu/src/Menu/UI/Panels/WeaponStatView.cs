/*
 * Draws one weapon stat as a value, a signed delta and two overlaid sliders. These compare the
 * stat at the current upgrade with the stat at the tracked upgrade. SetTrackedStat sets the
 * localized name. SetTrackedParts stores the stat sets and recomputes the value, delta and
 * sliders. SetTrackedStat must come first, because the values are looked up by the tracked stat
 * name.
 */
using DraviBex.SharedLogic.Modules;
using Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Menu.UI.Panels {
	public class WeaponStatView : MonoBehaviour {
		/// <summary>
		/// Fraction of the base stat used as the slider floor; at 0 the sliders measure from zero.
		/// </summary>
		public const float BaseStatReduction = 0f;

		[Header("Settings")]
		public Text StatName;
		public Text StatBaseValue;
		public Text StatDeltaValue;
		public Slider StatBaseSlider;
		public Slider StatDeltaSlider;
		public Image StatBaseSliderBar;
		public Image StatDeltaSliderBar;
		
		private string _TrackedStat;
		private WeaponBaseStats _BaseStats;
		private WeaponUpgradeStats _CurrentPart;
		private WeaponUpgradeStats _TrackedPart;
		
		public void SetTrackedStat(string statName)
		{
			_TrackedStat = statName;
			RefreshView();
		}

		public void SetTrackedParts(WeaponBaseStats baseStats, WeaponUpgradeStats currentPart,
		                            WeaponUpgradeStats trackedPart)
		{
			_BaseStats = baseStats;
			_CurrentPart = currentPart;
			_TrackedPart = trackedPart;

			RefreshValues();
		}

		private void RefreshView()
		{
			var nameView = new LocalizedString("StatsNames/" + _TrackedStat);
			StatName.text = nameView.Value;
		}

		private void RefreshValues()
		{
			var b = _BaseStats.BaseStats.GetRawFieldValue(_TrackedStat);
			var bNeg = Mathf.RoundToInt(b*BaseStatReduction);
			var maxValue = Tools.SingletonScriptableObject<WeaponMaxStats>.Instance.WeaponStats.GetRawFieldValue(_TrackedStat);

			// Damage on the secondary-weapon tab uses a fixed maximum in place of the configured
			// one.
			if (_TrackedStat == ShipStatName.Damage.ToString() && ShipUpgradePanel.Instance.UpgradeType == UpgradeMenuType.SecondaryWeapon)
				maxValue = 35000;

			// Modifiers are fractions of the base value. Example: base 100 with a modifier of 0.2
			// gives 120.
			var value0 = (b + b * _CurrentPart.ModifierStats.GetRawFieldValue(_TrackedStat));
			var value1 = (b + b * _TrackedPart.ModifierStats.GetRawFieldValue(_TrackedStat));

			var delta = value1 - value0;
			
			// Example: a value of 120 with a maximum of 200 and a floor of 0 gives a slider value
			// of 0.6.
			var slider0 = (value0 - bNeg) / (maxValue - bNeg);
			var slider1 = (value1 - bNeg) / (maxValue - bNeg);

			StatBaseValue.text = ((int)value0).ToString();
			// The format "+#;-#; " shows "+20" or "-20", and a blank for zero.
			StatDeltaValue.text = ((int)delta).ToString("+#;-#; ");

			// With no change, both sliders sit at the current value.
			if (delta == 0f)
			{
				StatBaseSliderBar.color = Color.white;
				StatDeltaSliderBar.color = ColorConfig.Instance.MenuGreenColor;
				StatDeltaValue.color = ColorConfig.Instance.MenuGreenColor;

				StatBaseSlider.value = slider0;
				StatDeltaSlider.value = slider0;
			}
			else if (delta > 0f)
			{
				StatBaseSliderBar.color = Color.white;
				StatDeltaSliderBar.color = ColorConfig.Instance.MenuGreenColor;
				StatDeltaValue.color = ColorConfig.Instance.MenuGreenColor;

				StatBaseSlider.value = slider0;
				StatDeltaSlider.value = slider1;
			}
			else if(delta < 0f)
			{
				StatBaseSliderBar.color = Color.white; 
				StatDeltaSliderBar.color = ColorConfig.Instance.MenuRedColor;
				StatDeltaValue.color = ColorConfig.Instance.MenuRedColor;

				StatBaseSlider.value = slider1;
				StatDeltaSlider.value = slider0;
			}
		}
	}
}
