/*
 * On Escape, while the current menu panel is visible, switches to the panel named by a
 * ChangePanelButton on this object, or to "PortPanel" when there is none.
 */
using UnityEngine;

public class EscapeButtonClick : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            var changePanelButton = this.GetComponent<ChangePanelButton>();
            // Alpha is 0 while the menu is hidden, as during a chest scene, so Escape does nothing
            // then.
            if (SingletonBehaviour<UIManager>.Instance.CurrentPanel.alpha > 0.01f)
            {
                if (changePanelButton != null)
                {
                    SingletonBehaviour<UIManager>.Instance.SetCurrentPanel(changePanelButton.Panel);
                }
                else
                {
                    SingletonBehaviour<UIManager>.Instance.SetCurrentPanel("PortPanel");
                }
            }
        }
    }
}
