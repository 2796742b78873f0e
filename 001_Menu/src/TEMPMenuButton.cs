/*
 * Makes its Button navigate to the menu when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TEMPMenuButton : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(ApplicationManager.NavigateToMenu);
    }
}
