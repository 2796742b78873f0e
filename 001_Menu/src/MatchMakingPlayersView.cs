/*
 * Shows the time elapsed since the level loaded, plus a random average wait of 12 to 15 seconds
 * chosen once at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchMakingPlayersView : MonoBehaviour
{
  public Text _Timer;
  public Text _AverageTime;

  private void Start()
  {
    _AverageTime.text = Utils.GetFormattedTimeMMSS(Random.Range(12, 16));
  }

  void Update()
  {
    _Timer.text = Utils.GetFormattedTimeMMSS(Time.timeSinceLevelLoad);
  }
}
