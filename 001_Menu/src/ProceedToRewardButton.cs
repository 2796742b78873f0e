/*
 * Wires the attached Button so that a click ends the current game with no winning team and
 * PlayerQuit as the reason.
 */
using CommonProtocol;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using UnityEngine;

public class ProceedToRewardButton : MonoBehaviour
{
    void Start()
    {
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
            () =>
            {
                GameManager.Instance.FinishGame(Constants.NeitherTeam, EndGameReason.PlayerQuit);
            });
    }
}
