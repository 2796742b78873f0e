/*
 * Base for HUD buttons whose child elements show a fill and a colour. Initialize, started on each
 * enable, waits for the local player's ship and collects the child fill and colour elements,
 * including inactive ones. Subclasses extend it and then set Initialized. Until that is set Update
 * does nothing. After that, each frame it asks the subclass for the progress and target colour,
 * eases the current colour toward the target, and pushes both to every element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tools;
using Tools.UI;
using UnityEngine;

public abstract class ColorizedButton : MonoBehaviour
{
    /// <summary>
    /// Scales frame time in the colour lerp. At 60 fps each frame moves about a sixth of the way
    /// toward the target colour.
    /// </summary>
    private const float COLOR_MULTIPLIER = 10f;

    protected Color ActiveColor;
    protected Color InactiveColor;
    protected Color RechargeColor;

    protected bool Initialized;
    protected List<IFilledElement> FilledElements;
    protected List<IColoredElement> ColoredElements;
    protected ShipController LocalPlayerShip;
    protected float Progress;

    /// <summary>
    /// Starts as the default Color value, so the first frames fade in from it.
    /// </summary>
    private Color _CurrentColor;

    protected abstract float GetProgress();
    protected abstract Color GetColor();

    protected virtual void Awake()
    {
        ActiveColor = SingletonScriptableObject<ColorConfig>.Instance.AlliedColor;
        RechargeColor = SingletonScriptableObject<ColorConfig>.Instance.HostileColor;
        InactiveColor = SingletonScriptableObject<ColorConfig>.Instance.NeutralColor;
    }

    protected virtual void OnEnable()
    {
        StartCoroutine(Initialize());
    }

    protected virtual void Update()
    {
        if (!Initialized)
        {
            return;
        }

        Progress = GetProgress();
        Color color = GetColor();

        _CurrentColor = Color.Lerp(_CurrentColor, color, Time.deltaTime * COLOR_MULTIPLIER);

        for (int i = 0; i < FilledElements.Count; i++)
        {
            FilledElements[i].SetFill(Progress);
        }

        for (int i = 0; i < ColoredElements.Count; i++)
        {
            ColoredElements[i].SetColor(_CurrentColor);
        }
    }

    protected virtual IEnumerator Initialize()
    {
        // Once a subclass has set Initialized, later enables skip collecting the elements again.
        if (Initialized)
        {
            yield break;
        }

        yield return new WaitUntil(() => ShipController.LocalPlayerShip != null);

        LocalPlayerShip = ShipController.LocalPlayerShip;

        FilledElements = new List<IFilledElement>();
        ColoredElements = new List<IColoredElement>();

        GetComponentsInChildren(true, FilledElements);
        GetComponentsInChildren(true, ColoredElements);
    }
}
