/*
 * Fills its Text with the localized build-version template, passing the application version as
 * argument {0}.
 */
using U = UnityEngine;

public class BuildVersionWidget : U.MonoBehaviour
{
    private void Start()
    {
        U.UI.Text text = GetComponent<U.UI.Text>();
        LocalizedString locStr = new LocalizedString("Loading/BuildVersion");
        text.text = string.Format(locStr.Value, U.Application.version);
    }
}
