/*
 * Sways an object's local rotation back and forth around its starting rotation, along
 * AnimationAxis, using a sine wave. OnConstruct gives each constructed instance a random starting
 * phase.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class LightBeamAnimator : ConstructedBehaviour
{
    [Range(-1.0f, 1.0f)]
    public float InitialPosition = 0;

    [Range(0.0f, 2.0f)]
    public float Speed = 1.0f;
    [Range(0.0f, 90.0f)]
    public float Amplitude = 15.0f;

    public Vector3 AnimationAxis = Vector3.up;

    private Quaternion _InitialRotation;
    private float _TimeCounter = 0f;

    void Start () {
        _InitialRotation = transform.localRotation;
    }
	
	void Update ()
	{
	    _TimeCounter += Time.deltaTime * Speed;
	    // InitialPosition shifts the phase by up to a quarter period either way. With 1, the
	    // argument starts at PI/2, so the first frame is tilted the full Amplitude degrees.
	    var swayAngles = AnimationAxis*Mathf.Sin(_TimeCounter + Mathf.PI*InitialPosition/2f)*Amplitude;

	    // Multiplying after the starting rotation applies the sway in local space, relative to the
	    // pose captured in Start.
	    transform.localRotation = _InitialRotation*Quaternion.Euler(swayAngles);
	}

  protected override void OnConstruct()
  {
    InitialPosition = Random.Range(-1.0f, 1.0f);
  }
}
