/*
 * Saves all game settings, then switches the UI back to the panel named "PortPanel" when the
 * button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Tools.GameSettings;

namespace Menu.UI.Settings
{
    public class ExitSettingsButton : MonoBehaviour
    {
        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                GameSettings.Save();
                SingletonBehaviour<UIManager>.Instance.SetCurrentPanel("PortPanel");
            });
        }
    }
}
