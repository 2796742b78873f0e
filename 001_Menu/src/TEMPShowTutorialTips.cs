/*
 * Decides once per component, after the backend initializes, whether to show tutorial objects or
 * default tips. Tutorial objects, including the active TempLocalizationTip components below this
 * object, are shown only when Type is not None, the captain level is at least
 * CaptainLevelTutComplite and the stored count for Type is below ShowCount. Each such showing
 * increments that count in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityDI;
using UnityEngine.UI;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogic.Modules;
using System;
using UnityEngine.Advertisements;

public class TEMPShowTutorialTips : MonoBehaviour
{
    public enum TutorialType
    {
        None = 0,
        HangarTutorialComplited = 1,
        BattleTutorialComplited = 2,
    }
    public const int CaptainLevelTutComplite = 2;
    public TutorialType Type;
    public int ShowCount = 1;
    public List<Transform> TutorialObjects = new List<Transform>();
    public List<Transform> DefaultTipObjects = new List<Transform>();

    private bool _Initialized;
    private IEnumerator Initialize()
    {
        if(!_Initialized)
        {
            // Waits for Backend.Initialized because the captain level comes from the shared logic
            // module.
            yield return new WaitUntil(() => Backend.Initialized);
            _Initialized = true;
            ISharedLogic sharedLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
            CaptainModule module = sharedLogic.GetModule<CaptainModule>();
            
            // The enum name is the PlayerPrefs key, such as HangarTutorialComplited. With
            // ShowCount 1 the tutorial appears once; after that the stored count of 1 selects the
            // default tips.
            string key = Type.ToString();
            int showTimes = PlayerPrefs.GetInt(key, 0);
            bool showDefaultTips = Type == TutorialType.None || showTimes >= ShowCount || module.Level < CaptainLevelTutComplite;
            //TEMP(локализация на месте
            var tempLocalizationTips = GetComponentsInChildren<TempLocalizationTip>();
            for(int i = 0; i < tempLocalizationTips.Length; ++i)
            {
                var tip = tempLocalizationTips[i];
                tip.gameObject.SetActive(!showDefaultTips);
            }
            foreach(Transform t in TutorialObjects)
            {
                t.gameObject.SetActive(!showDefaultTips);
            }
            foreach(Transform t in DefaultTipObjects)
            {
                t.gameObject.SetActive(showDefaultTips);
            }
            if(!showDefaultTips)
            {
                PlayerPrefs.SetInt(key, showTimes + 1);
            }
            yield break;
        }
    }
    private void OnEnable()
    {
        // Every enable starts the coroutine, but only the first run does any work.
        StartCoroutine(Initialize());
    }
}
