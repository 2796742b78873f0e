/*
 * Polls every frame once the backend is ready and shows the account username, or a localized
 * placeholder when the name is empty.
 */
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class TEMPUsernameView : MonoBehaviour
{
    public Text Text;
    private AccountInfoModule _AccountInfoModule;

    private void Update()
    {
        if (Backend.Initialized)
        {
            // The first ready frame only resolves the module; the text is updated from the next
            // frame on.
            if ( _AccountInfoModule == null )
            {
                var sharedLogic = ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
                _AccountInfoModule = sharedLogic.GetModule<AccountInfoModule>();
            }
            else
            {
                string username = _AccountInfoModule.Username;
                if (string.IsNullOrEmpty(username))
                {
                    // Used while no username has been set.
                    LocalizedString defaultNickname = new LocalizedString("MainMenu/Port/SetNickName");
                    Text.text = defaultNickname.Value;
                }
                else
                {
                    Text.text = username;
                }
            }
        }
    }
}
