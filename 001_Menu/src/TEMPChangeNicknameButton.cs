/*
 * Makes its Button open the change-nickname window; _Initialized stops repeated enables from
 * adding the listener again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TEMPChangeNicknameButton : MonoBehaviour
{
    private bool _Initialized;

    private void OnEnable()
    {
        if (!_Initialized)
        {
            _Initialized = true;
            GetComponent<Button>().onClick.AddListener(WindowsIntializers.ShowChangeNickNameWindow);
        }
    }
}
