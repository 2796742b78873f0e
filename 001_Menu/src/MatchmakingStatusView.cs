/*
 * Each frame, uses the backend's matchmaking status as a localization key and shows its value with
 * an ellipsis. A null status leaves the text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchmakingStatusView : MonoBehaviour
{
  private Text _Text;

  private void Start()
  {
    _Text = GetComponent<Text>();
  }

  void Update()
  {
    if (Backend.MMStatus != null)
    {
      var lc = new LocalizedString(Backend.MMStatus);
      _Text.text = lc.Value+"...";
    }
  }
}
