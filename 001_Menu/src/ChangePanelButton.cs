using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches the menu to Panel when clicked. EscapeButtonClick on the same object reuses Panel as
/// the Escape target.
/// </summary>
public class ChangePanelButton : MonoBehaviour
{
    public string Panel;

    private void Start()
    {
        // Panel is read at click time, so a target set later (NewLevelPanel) is honoured.
        GetComponent<Button>().onClick.AddListener(() => SingletonBehaviour<UIManager>.Instance.SetCurrentPanel(Panel));
    }
}
