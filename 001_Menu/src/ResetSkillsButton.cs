/*
 * Opens the reset-captain-skills window when clicked, but only if the captain has at least one
 * active skill.
 */
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class ResetSkillsButton : MonoBehaviour
{
    private void OnEnable()
    {
        // Clearing first keeps re-enables from stacking duplicate handlers.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(ResetSkills);
    }

    private void ResetSkills()
    {
        var sharedLogic = ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();       

        var captainModule = sharedLogic.GetModule<CaptainModule>();

        // With no active skills the click does nothing.
        if (captainModule.ActiveSkils.Count > 0)
        {
            WindowsIntializers.ShowResetCaptainSkillsWindow();
        }
    }
}
