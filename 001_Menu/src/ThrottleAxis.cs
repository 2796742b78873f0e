/*
 * Turns held W and S into an integer throttle step between MinValue and MaxValue and sends it to
 * the local ship. A press steps once at once, and holding repeats the step every StepDeltaTime
 * seconds. The game-progress event resends the current step when a game starts.
 */
using UnityEngine;

public class ThrottleAxis : AxisWidget
{
    public int Value { get; private set; }
    public float StepDeltaTime;
    public int MinValue;
    public int MaxValue;

    private int _CurrentDirection;
    private float _CurrentStepTimeLeft;
    
    protected override void Awake()
    {
        base.Awake();

        // Changes made while no game is running are not sent to the ship, so this handler resends
        // Value once the game is in progress.
        SingletonBehaviour<GameManager>.Instance.GameProgressChangedEvent += OnGameProgressChanged;
    }

    private void OnDestroy()
    {
        if (SingletonBehaviour<GameManager>.Instance != null)
            SingletonBehaviour<GameManager>.Instance.GameProgressChangedEvent -= OnGameProgressChanged;
    }

    private void OnGameProgressChanged(bool gameInProgress)
    {
        if(gameInProgress)
            SetAxisValue(Value);
    }

    protected override void Update()
    {
        base.Update();

        // The timer stays full while nothing is held, so the first repeat comes a whole
        // StepDeltaTime after the press.
        if(_CurrentDirection == 0)
        {
            _CurrentStepTimeLeft = StepDeltaTime;
        }
        else
        {
            _CurrentStepTimeLeft -= Time.deltaTime;
            if(_CurrentStepTimeLeft <= 0)
            {
                IncrementValue(_CurrentDirection);
                _CurrentStepTimeLeft = StepDeltaTime;
            }
        }
    }

    private void IncrementValue(int increment)
    {
        // Value changes even when SetAxisValue then declines to send it.
        Value = Mathf.Clamp(Value + increment, MinValue, MaxValue);
        SetAxisValue(Value);
    }

    /// <summary>
    /// Reverse steps pass through unchanged, while forward steps become a fraction of MaxValue:
    /// MaxValue 4 and Value 2 send 0.5, and Value -1 sends -1.
    /// </summary>
    private float GetMappedValue(float value)
    {
        return value <= 0 ? value : value / MaxValue;
    }

    #region Overrides of AxisWidget

    protected override void OnPressedChanged(bool value, int increment)
    {
        if (!CanInteract)
            return;

        // Only a press that starts from no held direction steps at once; a second key pressed
        // while one is held does not.
        if (value && _CurrentDirection == 0)
            IncrementValue(increment);

        var directionIncrement = increment * (value ? 1 : -1);
        // Held directions add and clamp to -1..1. Holding W then S gives 0 and stops repeating;
        // releasing W then leaves -1, which repeats downward.
        _CurrentDirection = Mathf.Clamp(_CurrentDirection + directionIncrement, -1, 1);
    }

    protected override void SetAxisValue(float value)
    {
        // The value is dropped while interaction is off or no game is in progress.
        if (!CanInteract || !SingletonBehaviour<GameManager>.Instance.GameInProgress)
            return;

        var throttleValue = GetMappedValue(value);

        LocalPlayerShip.SetThrottle(throttleValue);
    }

    protected override void UpdateKeyInput()
    {
        if (Input.GetKeyDown(KeyCode.W))
            OnPressedChanged(true, 1);
        if (Input.GetKeyUp(KeyCode.W))
            OnPressedChanged(false, 1);
        if (Input.GetKeyDown(KeyCode.S))
            OnPressedChanged(true, -1);
        if (Input.GetKeyUp(KeyCode.S))
            OnPressedChanged(false, -1);
    }

    #endregion
}
