/*
 * Limits how often an ad-paid chest can be opened, using a stored timestamp in shared-time
 * seconds. On enable, a coroutine waits for the backend. It then either turns itself off for
 * non-ad chests or caches the button, SharedTime and the saved stamp. UseChest moves the stamp
 * forward, and Update compares it with the current time every frame to toggle the button and the
 * countdown lock frame.
 */
using System;
using System.Collections;
using DraviBex.ServerClientUtils;
using DraviBex.Utils;
using UnityEngine;
using UnityEngine.UI;

public class AdChestTimeLimiter : MonoBehaviour
{
  public const int AttemptCount = 2;
  public const long TimeDelta = 600;
  public Transform LockFrame;
  public Text LockTEXT;

  private bool _Initialized;
  private Button _ChestButton;
  private ChestPreview _ChestPreview;
  private SharedTime _SharedTime;
  private const string AdChestTimeRestKey = "AdChestTimeRest";
  private long _TimeRest;

  private void OnEnable()
  {
    StartCoroutine(Initialize());
  }

  IEnumerator Initialize()
  {
    if (_Initialized)
    {
      yield break;
    }

    if (!Backend.Initialized)
    {
      yield return new WaitUntil(() => Backend.Initialized);
    }

    _Initialized = true;
    _ChestPreview = GetComponent<ChestPreview>();

    var isAdMode = _ChestPreview.PurchaseType == ChestPreview.ChestPurchaseType.Ad;
    if (!isAdMode)
    {
      enabled = false;
      LockFrame.gameObject.SetActive(false);
      yield break;
    }

    _ChestButton = GetComponent<Button>();
    _SharedTime = FindObjectOfType<SharedTime>();
    _TimeRest = PlayerPrefs.GetInt(AdChestTimeRestKey);
  }

  public void UseChest()
  {
    // The stamp grows from the later of now and its stored value. Starting from 0, a use at 1000
    // stores 1600, so the chest is usable again a second later. A second use at 1001 stores 2200
    // and locks it until 1600.
    var t = _TimeRest < _SharedTime.Now.TotalSeconds() ? _SharedTime.Now.TotalSeconds() : _TimeRest;
    var newTRest = (int)(t + TimeDelta);

    _TimeRest = newTRest;
    PlayerPrefs.SetInt(AdChestTimeRestKey, newTRest);
  }

  void Update()
  {
    if (_SharedTime == null) return;

    if (_SharedTime.Now <= Utils.UnixTime) return;

    var unlockTime = _TimeRest - TimeDelta;
    var secondsUntilUnlock = unlockTime - _SharedTime.Now.TotalSeconds();

    var isReadyToUse = secondsUntilUnlock < 0;
    _ChestButton.interactable = isReadyToUse;
    LockFrame.gameObject.SetActive(!isReadyToUse);

    if (!isReadyToUse)
    {
      // secondsUntilUnlock is not negative here, so Abs only drops the sign from the cast.
      var restTime = Math.Abs((int) secondsUntilUnlock);
      LockTEXT.text = Utils.GetFormattedTimeMMSS(restTime);
    }
  }
}
