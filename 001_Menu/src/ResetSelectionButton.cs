/*
 * On click, clears the upgrade selection and resets and re-renders the hangar ship; each step runs
 * only if its manager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetSelectionButton : MonoBehaviour
{
    private void Start()
    {
        var btn = GetComponent<Button>();
        btn.onClick.AddListener(() =>
        {
            if (SingletonBehaviour<UpgradeSelectionManager>.Instance != null)
                SingletonBehaviour<UpgradeSelectionManager>.Instance.ResetSelection();
            if (SingletonBehaviour<HangarController>.Instance != null)
            {
                // Data is reset before the view is rebuilt, so the view shows the restored ship.
                SingletonBehaviour<HangarController>.Instance.ResetShipData();
                SingletonBehaviour<HangarController>.Instance.RefreshShipView();
            }
        });
    }
}
