/*
 * Prefills an input field with the account username. On submit, the entered text becomes both the
 * Photon player name and the account username.
 */
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class TEMPUsernameWidget : MonoBehaviour
{
    public InputField InputField;
    public Button SubmitButton;
    private bool _Initialized;

    private void Start()
    {
        // OnEnable runs before Start, so both call Initialize; whichever first finds the backend
        // ready does the setup, and a later enable retries if neither did.
        Initialize();
    }

    private void OnEnable()
    {
        Initialize();
    }

    private void Initialize()
    {
        if (!_Initialized && Backend.Initialized)
        {
            _Initialized = true;
            var sharedLogic = ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
            string username = sharedLogic.GetModule<AccountInfoModule>().Username;
            if (!string.IsNullOrEmpty(username))
            {
                InputField.text = sharedLogic.GetModule<AccountInfoModule>().Username;
            }
            SubmitButton.onClick.AddListener(() =>
            {
                PhotonNetwork.playerName = InputField.text;
                // Passes true as the second argument, unlike the sign-in flow, which passes false.
                DraviBex.SharedLogicClient.SharedLogicCommand.AccountInfoModule.SetUsername(InputField.text, true);
            });
        }
    }
}
