/*
 * Copies the selected tab's label into this object's Text on each tab change, and again on
 * re-enable once Start has fetched the Text.
 */
using Tools.UI;
using UnityEngine;
using UnityEngine.UI;

public class SelectedTabView : MonoBehaviour
{
    public TabGroup TabGroup;
    private Text _Text;

    private void Start()
    {
        _Text = GetComponent<Text>();
        TabGroup.OnTabChaged += Refresh;
    }

    private void OnEnable()
    {
        if (_Text != null)
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        Text tabText = TabGroup.SelectedTab.Switch.GetComponentInChildren<Text>();
        _Text.text = tabText.text;
    }
}
