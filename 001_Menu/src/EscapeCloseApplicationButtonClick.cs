/*
 * Opens the close-application dialog whenever Escape is pressed.
 */
using UnityEngine;

public class EscapeCloseApplicationButtonClick : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            WindowsIntializers.ShowCloseApplicationDialog();
        }
    }
}
