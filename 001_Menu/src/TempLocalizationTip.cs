/*
 * Sets an Image's sprite to a Russian or English version each time the object is enabled. The
 * choice comes from the stored CurrentLocale setting or, when none is stored, the system language.
 * Without an Image, nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
//--------------------------------------------------------------------------------------------
public class TempLocalizationTip : MonoBehaviour
{
    public Sprite RusSprite;
    public Sprite EngSprite;
    //----------------------------------------------------------------------------------------
    private void OnEnable()
    {
        Image image = GetComponent<Image>();
        if(image != null)
        {
            string lang = PlayerPrefs.GetString("CurrentLocale", "IsNotSet");
            // IsNotSet marks a missing key. Russian, Belarusian and Ukrainian system languages get
            // RusSprite; any other language gets EngSprite.
            if(lang == "IsNotSet")
            {
                switch(Application.systemLanguage)
                {
                    case SystemLanguage.Russian:
                    case SystemLanguage.Belarusian:
                    case SystemLanguage.Ukrainian:
                        image.sprite = RusSprite;
                        break;
                    default:
                        image.sprite = EngSprite;
                        break;
                }
            }
            else
            {
                // Only the exact value ru_RU selects RusSprite.
                image.sprite = lang == "ru_RU" ? RusSprite : EngSprite;
            }
        }
    }
}
