/*
 * Shows one team's score each frame as a number and as a fill of GameManager.TargetScore.
 * AliedStatus picks the local player's own team or the opposing one.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamBattleStatus : MonoBehaviour
{
    public bool AliedStatus;
    public ProgressBar ProgressBar;
    public Text ScoreView;

    private int _CurrentScore;

	// Use this for initialization
	private void Start ()
    {
	}
	
	// Update is called once per frame
	private void Update ()
    {
        _CurrentScore = GetScore();

        // The float cast keeps the fraction: 30 points of a 100 target gives 0.3.
        this.ProgressBar.Value = _CurrentScore / (float)GameManager.TargetScore;
        ScoreView.text = _CurrentScore.ToString();
    }

    private int GetScore()
    {
        if (ShipController.LocalPlayerShip != null)
        {
            // The opposing index is (TeamIndex % 2) + 1, which turns team 1 into 2 and team 2 into
            // 1.
            var teamIndex = AliedStatus ? ShipController.LocalPlayerShip.TeamIndex : (ShipController.LocalPlayerShip.TeamIndex % 2) + 1;

            if(SingletonBehaviour<GameManager>.Instance.TeamScores != null)
                return SingletonBehaviour<GameManager>.Instance.TeamScores[teamIndex];
        }

        // With no local ship or no score table yet, the score reads 0.
        return 0;
    }
}
