/*
 * Controls when the free gold button can be used, based on a timestamp in seconds stored in
 * PlayerPrefs and compared with the SharedTime clock. Initialize waits for Backend and then loads
 * the stored value. UseGetFreeGold pushes the timestamp forward. Update shows either the enabled
 * button or the lock with a countdown.
 */
using DraviBex.Utils;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class FreeGoldTimeManager : SingletonBehaviour<FreeGoldTimeManager>
{
    public const int AttemptCount = 2;
    public const long TimeDelta = 600;

    public Transform LockFreeGold;
    public Text LockTEXT;

    private bool _Initialized;
    private DraviBex.ServerClientUtils.SharedTime _SharedTime;
    private GetFreeGold _FreeGoldWidget;

    private const string FreeGoldTimeRestKey = "FreeGoldTimeRest";
    private long _TimeRest;

    protected override void OnEnable()
    {
        base.OnEnable();
        if (_FreeGoldWidget == null)
            _FreeGoldWidget = GetComponentInChildren<GetFreeGold>();
        _FreeGoldWidget.gameObject.SetActive(false);
        LockFreeGold.gameObject.SetActive(false);
        // Both views stay hidden until Update has a shared time to compare against.
        StartCoroutine(Initialize());
    }

    System.Collections.IEnumerator Initialize()
    {
        if (_Initialized) yield break;
        if (!Backend.Initialized)
            yield return new WaitUntil(() => Backend.Initialized);

        _Initialized = true;

        _SharedTime = FindObjectOfType<DraviBex.ServerClientUtils.SharedTime>();

        _TimeRest = PlayerPrefs.GetInt(FreeGoldTimeRestKey);
    }

    public void UseGetFreeGold()
    {
        // Starts from the later of now and the stored value, so repeated uses stack. For example,
        // now 700 with stored 0 gives 1300, and using it again at 700 gives 1900.
        var lastTimeUTC = _TimeRest < _SharedTime.Now.TotalSeconds()
            ? _SharedTime.Now.TotalSeconds()
            : _TimeRest;

        var timeToWaitSeconds = (int) (lastTimeUTC + TimeDelta);
        _TimeRest = timeToWaitSeconds;
        PlayerPrefs.SetInt(FreeGoldTimeRestKey, timeToWaitSeconds);
    }

    private void Update()
    {
        if (_SharedTime == null) return;
        if (_SharedTime.Now <= Utils.UnixTime) return;

        // With stored 1900 at now 700, readyTime is 1300 and secondsLeft is 600, so the lock shows
        // ten minutes. With stored 1300, secondsLeft is 0, and the button stays locked until now
        // passes 700.
        var readyTime = _TimeRest - TimeDelta;
        var secondsLeft = readyTime - _SharedTime.Now.TotalSeconds();
        var isFreeGoldReady = secondsLeft < 0;
        _FreeGoldWidget.gameObject.SetActive(true);
        _FreeGoldWidget.EnableButton(isFreeGoldReady);
        LockFreeGold.gameObject.SetActive(!isFreeGoldReady);
        if (!isFreeGoldReady)
        {
            var time = (int) secondsLeft;
            // secondsLeft is positive while locked, so Abs leaves the remaining seconds as they
            // are.
            time = Mathf.Abs(time);
            LockTEXT.text = Utils.GetFormattedTimeMMSS(time);
        }
    }
}
