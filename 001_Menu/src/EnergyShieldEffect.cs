/*
 * Drives a shield visual that follows its ability: it assembles, waits until the ability is
 * inactive, then disassembles and hides itself. Impact bursts live in a fixed pool of eight slots.
 * Each frame ages them, frees expired ones and uploads one vector per slot to the main material's
 * burst array. Assembly and disassembly values are set on both the main and the reflection
 * material.
 */
using System.Collections;
using UnityEngine;

public class EnergyShieldEffect : VisualEffect
{
	public const int MaxBurstsCount = 8;

	public EnergyShieldAbility Target { get; set; }

	public float AssemblyTime = 2;
	public float DisassemblyTime = 1;
	public AnimationCurve BurstAnimationMap;

	private Vector4[] _CurrentShaderData;
	private Burst[] _CurrentBursts;

	private Material _Material;
	private Material _ReflectionMaterial;

	private class Burst
	{
		public Vector3 WorldPos;
		public Vector2 UVPos;
		public float Lifetime;
		public float Scale;

		/// <summary>
		/// Maps a world hit point to shield UV space by its direction from the shield centre. The
		/// XZ direction sets the angle around the UV centre, and the angle from up divided by 90
		/// sets the distance from it. The top maps to (0.5, 0.5) and the horizon to the rim. For
		/// example, a hit along local +X at the horizon gives an angle of 90, u = 1 and UV (1,
		/// 0.5). Points below the horizon give a u above 1.
		/// </summary>
		public Burst(Vector3 worldPos, Transform transform, float scale)
		{
			var localPos = transform.InverseTransformPoint(worldPos);
			var normPos = localPos.normalized;
			var uvFlatten = new Vector2(normPos.x, normPos.z).normalized;
			var angle = Vector3.Angle(normPos, Vector3.up);
			var u = angle / 90;

			var uvPos = uvFlatten * .5f * u + Vector2.one * .5f;

			UVPos = uvPos;
			WorldPos = worldPos;
			Scale = scale;
			Lifetime = 0;
		}

		public Vector4 GetShaderData(AnimationCurve lifetimeMap)
		{
			return new Vector4(UVPos.x, UVPos.y, lifetimeMap.Evaluate(Lifetime), Scale);
		}

		public Vector4 GetShaderData()
		{
			return new Vector4(UVPos.x, UVPos.y, Lifetime, Scale);
		}
	}

	void Awake()
	{
		_CurrentShaderData = new Vector4[MaxBurstsCount];
		_CurrentBursts = new Burst[MaxBurstsCount];

		var meshRenderer = GetComponent<MeshRenderer>();
		// The reflection renderer is expected on the second child, and .material gives each
		// renderer its own material instance.
		var reflectionMesh = transform.GetChild(1).GetComponent<MeshRenderer>();

		_Material = meshRenderer.material;
		_ReflectionMaterial = reflectionMesh.material;
	}

	void Update()
	{
		// UpdatePosition reads Target every frame, so Target must be assigned before the object
		// becomes active.
		UpdatePosition();
		UpdateMaterial();
	}

	protected override IEnumerator PlayTask()
	{
		transform.localScale = Target.Shield.transform.localScale;

		yield return DeployShield(true);
		yield return new WaitUntil(()=> !Target.Active);
		yield return DeployShield(false);

		gameObject.SetActive(false);
	}

	IEnumerator DeployShield(bool deploy)
	{
		var animationTime = deploy ? AssemblyTime : DisassemblyTime;
		var enableTimeLeft = animationTime;

		// Both values are reset to 1 first, so the phase not being animated stays fully applied.
		// Deploy then runs _Assembly from 0 to 1, and retract runs _Disassembly from 1 to 0. With
		// AssemblyTime 2, t is 0.25 after 0.5 s. The last frame can overshoot past the end value.
		_Material.SetFloat("_Assembly", 1);
		_ReflectionMaterial.SetFloat("_Assembly", 1);
		_Material.SetFloat("_Disassembly", 1);
		_ReflectionMaterial.SetFloat("_Disassembly", 1);

		while (enableTimeLeft > 0)
		{
			enableTimeLeft -= Time.deltaTime;
			var t = 1 - enableTimeLeft / animationTime;

			t = deploy ? t : 1 - t;
			if (deploy)
			{
				_Material.SetFloat("_Assembly", t);
				_ReflectionMaterial.SetFloat("_Assembly", t);
			}
			else
			{
				_Material.SetFloat("_Disassembly", t);
				_ReflectionMaterial.SetFloat("_Disassembly", t);
			}

			yield return null;
		}
	}

	void UpdatePosition()
	{
		transform.position = Vector3.Scale(Target.transform.position + new Vector3(0, 0, Target.Owner.Center.z), new Vector3(1, 0, 1));
		transform.rotation = Quaternion.LookRotation(Target.transform.forward, Vector3.up);
	}

	void UpdateMaterial()
	{
		for (var i = 0; i < MaxBurstsCount; i++)
		{
			var burst = _CurrentBursts[i];
			if (burst != null)
			{
				// Bursts age at half of real time, so each one lasts about two seconds before its
				// slot is freed. Empty slots upload a zero vector.
				burst.Lifetime += Time.deltaTime * .5f;
				if (burst.Lifetime > 1)
					burst = null;
			}

			if (burst != null)
				_CurrentShaderData[i] = burst.GetShaderData(BurstAnimationMap);
			else
				_CurrentShaderData[i] = Vector4.zero;

			_CurrentBursts[i] = burst;
		}

		_Material.SetVectorArray("_Bursts", _CurrentShaderData);
	}

	public bool RegisterBurst(Vector3 worldPos, float scale)
	{
		return AddBurst(new Burst(worldPos, transform, scale));
	}

	private bool AddBurst(Burst burst)
	{
		// When all eight slots are occupied, the burst is dropped and false is returned.
		int freeIndex = _CurrentBursts.FirstIndex(a => a == null);
		if (freeIndex != -1)
		{
			_CurrentBursts[freeIndex] = burst;
			return true;
		}

		return false;
	}
}
