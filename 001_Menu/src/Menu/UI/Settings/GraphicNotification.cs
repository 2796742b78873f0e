/*
 * Each frame, shows the first child only while the settings report that a restart is required,
 * such as after a graphics change.
 */
using UnityEngine;
using UnityEngine.UI;
using Tools.GameSettings;

namespace Menu.UI.Settings
{
    public class GraphicNotification : MonoBehaviour
    {
        private GameObject _NotificationObject;

        private void Start()
        {
            _NotificationObject = transform.GetChild(0).gameObject;
        }

        private void Update()
        {  
            _NotificationObject.SetActive(GameSettings.RestartRequired);
        }
    }
}
