/*
 * Runs the whole chest-opening sequence as one coroutine. OpenChest clears the view and starts
 * OpenChestTask. That task fades a screen over the menu, hands the display to ChestSceneManager
 * and waits for the player to tap the chest. It then fades in the rewards panel and a final panel,
 * and once Claim is pressed it fades back and restores the menu. The two bool flags are the only
 * link between button clicks and the waiting coroutine, and ResetView clears both. Time.timeScale
 * is 1 during the chest scene and 0 in the menu, so every fade and timed wait here uses unscaled
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;

public class ChestOpenController : SingletonBehaviour<ChestOpenController>
{
    public CanvasGroup FadeScreen;
    public Button OpenChestButton;
    public ChestHintWidget OpenChestHint;
    public ChestRewardsPanel RewardsPanel;
    public CanvasGroup FinalPanel;
    public Button FinishButton;
    public Button ClaimButton;

    private RectTransform _RectTransform;
    /// <summary>
    /// Set by the chest button and read by the WaitUntil in OpenChestTask. It is cleared again just
    /// before the hint appears, so a click made earlier does not skip the wait.
    /// </summary>
    private bool _ChestClickRecieved;
    private bool _CanEndChestInteraction;

    private const float FadeTime = 0.25f;

    private void Start()
    {
        _RectTransform = transform as RectTransform;
        OpenChestButton.onClick.AddListener(delegate { OnOpenChestButtonClick(); });
        ClaimButton.onClick.AddListener(delegate { EndChestInteraction(); });
        // ResetView writes _RectTransform.anchoredPosition, so it has to run after _RectTransform
        // is assigned above.
        ResetView();
    }

    private void OnOpenChestButtonClick()
    {
        _ChestClickRecieved = true;
    }

    public void OpenChest(string chestId, List<InventoryItemData> rewards)
    {
        // ResetView calls StopAllCoroutines, so any sequence already running is abandoned before
        // the new one starts.
        ResetView();
        StartCoroutine(OpenChestTask(chestId, rewards));
    }

    private IEnumerator OpenChestTask(string chestId, List<InventoryItemData> rewards)
    {
        // Set before the panel is activated, because activating the panel starts its reward
        // display from this list.
        RewardsPanel.Rewards = rewards;
        OpenChestButton.gameObject.SetActive(true);
        FadeScreen.gameObject.SetActive(true);
        yield return FadePanelTask(0.0f, 1f, FadeScreen);
        SingletonBehaviour<ChestSceneManager>.Instance.StartChestScene(chestId);
        // Hiding the menu panel by alpha also makes EscapeButtonClick ignore Escape until alpha is
        // set back to 1.
        SingletonBehaviour<UIManager>.Instance.CurrentPanel.alpha = 0.0f;
        Time.timeScale = 1f;
        yield return FadePanelTask(1f, 0.0f, FadeScreen);
        FadeScreen.gameObject.SetActive(false);
        _ChestClickRecieved = false;
        OpenChestHint.Show(4f);
        yield return new WaitUntil(() => _ChestClickRecieved);
        OpenChestHint.Hide();
        yield return new WaitUntil(() => SingletonBehaviour<ChestSceneManager>.Instance.CanOpenChest);
        SingletonBehaviour<ChestSceneManager>.Instance.OpenChest();
        yield return new WaitForSecondsRealtime(4f);
        RewardsPanel.gameObject.SetActive(true);
        yield return FadePanelTask(0.0f, 1f, RewardsPanel.CanvasGroup);
        yield return new WaitForSecondsRealtime(2f);
        FinalPanel.gameObject.SetActive(true);
        yield return FadePanelTask(0.0f, 1f, FinalPanel);
        yield return new WaitUntil(() => _CanEndChestInteraction);
        FadeScreen.gameObject.SetActive(true);
        yield return FadePanelTask(0.0f, 1f, FadeScreen);
        SingletonBehaviour<UIManager>.Instance.CurrentPanel.alpha = 1f;
        Time.timeScale = 0.0f;
        SingletonBehaviour<ChestSceneManager>.Instance.StopChestScenes();
        RewardsPanel.gameObject.SetActive(false);
        FinalPanel.gameObject.SetActive(false);
        yield return FadePanelTask(1f, 0.0f, FadeScreen);
        FadeScreen.gameObject.SetActive(false);
        OpenChestButton.gameObject.SetActive(true);
        // ResetView stops all coroutines, this one included, so it must stay the last step.
        ResetView();
    }

    private IEnumerator FadePanelTask(float from, float to, CanvasGroup target)
    {
        float delay = FadeTime;
        while (delay >= 0.0f)
        {
            float t = 1f - delay / FadeTime;
            // Smoothstep easing: halfway through (delay 0.125 of 0.25) t is 0.5 and stays 0.5,
            // while a linear t of 0.25 becomes 0.156.
            t = t * t * (3f - 2f * t);
            target.alpha = Mathf.Lerp(from, to, t);
            delay -= Time.unscaledDeltaTime;
            yield return null;
        }

        // The loop exits once delay drops below zero, usually with t still short of 1, so the end
        // value is written here.
        target.alpha = to;
    }

    private void EndChestInteraction()
    {
        _CanEndChestInteraction = true;
    }

    private void ResetView()
    {
        _RectTransform.anchoredPosition = Vector2.zero;
        StopAllCoroutines();
        FadeScreen.gameObject.SetActive(false);
        OpenChestButton.gameObject.SetActive(false);
        OpenChestHint.gameObject.SetActive(false);
        RewardsPanel.gameObject.SetActive(false);
        FinalPanel.gameObject.SetActive(false);
        RewardsPanel.Clear();
        _ChestClickRecieved = false;
        _CanEndChestInteraction = false;
    }
}
