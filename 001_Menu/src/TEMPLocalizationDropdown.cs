/*
 * Fills a Dropdown with the available languages, selects the current locale and writes the chosen
 * language back when the selection changes.
 */
using Tools.Localization;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class TEMPLocalizationDropdown : MonoBehaviour
{
    [Dependency] private LocalizationData _LocalizationData;
    private Dropdown _Dropdown;

    private void Start()
    {
        // Injects the [Dependency] field, which must happen before _LocalizationData is read.
        ContainerHolder.Container.BuildUp(this);
        _Dropdown = GetComponent<Dropdown>();
        _Dropdown.ClearOptions();
        _Dropdown.AddOptions(_LocalizationData.Languages);
        _Dropdown.value = _LocalizationData.Languages.IndexOf(_LocalizationData.CurrentLocale);
        // The dropdown index maps straight into the Languages list.
        _Dropdown.onValueChanged.AddListener(a => { _LocalizationData.CurrentLocale = _LocalizationData.Languages[a]; });
    }

}
