/*
 * Shows only the child of PreviewContainer whose name equals the ability type's name, and skips
 * the work when the same type is set again.
 */
using UnityEngine;

public class AbilityPreview : MonoBehaviour
{
    public Transform PreviewContainer;

    private AbilityType _CurrentAbility;
    private bool _Initialized;


    public void SetSelectedAbility(AbilityType abilityType)
    {
        // _Initialized forces the first call through even when the type equals the field's default
        // value.
        if (_CurrentAbility != abilityType || !_Initialized)
        {
            for (int i = 0; i < PreviewContainer.childCount; i++)
            {
                Transform previewTransform = PreviewContainer.GetChild(i);
                previewTransform.gameObject.SetActive(abilityType.ToString() == previewTransform.name);
            }

            _CurrentAbility = abilityType;
            _Initialized = true;
        }
    }
}
