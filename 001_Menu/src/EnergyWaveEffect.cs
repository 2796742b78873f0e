/*
 * Shows a wave ring scaled to the ability's current radius and flattened to y zero. Its colours
 * fade along an intensity curve over the ability's normalized active time, and it hides itself two
 * seconds after the ability ends.
 */
using System.Collections;
using UnityEngine;

public class EnergyWaveEffect : VisualEffect
{
	public AntiTorpedoWaveAbility Target { get; set; }
	public Renderer EnergyWave, ReflectionWave;
	public AnimationCurve IntensityMap;

	private Material _EnergyWaveMaterial, _ReflectionMaterial;
	private Color _EnergyWaveColor, _ReflectionColor;
	
	void Start()
	{
		// The shared materials are copied, so fading affects only these two renderers and not the
		// others using the originals.
		_EnergyWaveMaterial = new Material(EnergyWave.sharedMaterial);
		_ReflectionMaterial = new Material(ReflectionWave.sharedMaterial);

		EnergyWave.sharedMaterial = _EnergyWaveMaterial;
		ReflectionWave.sharedMaterial = _ReflectionMaterial;

		_EnergyWaveColor = _EnergyWaveMaterial.GetColor("_Color");
		_ReflectionColor = _ReflectionMaterial.GetColor("_TintColor");
	}

	void Update()
	{
		transform.GetChild(0).localScale = Target.CurrentRadius * Vector3.one;
		transform.position = Vector3.Scale(Target.transform.position, new Vector3(1,0,1));

		SetIntensity(IntensityMap.Evaluate(Target.NormalizedActiveTime));
	}

	protected override IEnumerator PlayTask()
	{
		yield return new WaitUntil(()=> !Target.Active);
		yield return new WaitForSeconds(2);

		gameObject.SetActive(false);
	}

	void SetIntensity(float intensity)
	{
		// Lerping from black scales the stored base colours by intensity: 0 gives black and 1
		// gives the original colour.
		_EnergyWaveMaterial.SetColor("_Color", Color.Lerp(Color.black, _EnergyWaveColor, intensity));
		_ReflectionMaterial.SetColor("_TintColor", Color.Lerp(Color.black, _ReflectionColor, intensity));
	}
}
