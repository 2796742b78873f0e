/*
 * Holds a ship's abilities. Each ability is loaded from Resources under the owner's model folder,
 * given a network view, and assigned a level read from its name. The expected count is set
 * separately, so callers can tell when every ability has arrived.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AbilityController : MonoBehaviour
{
    public const string AbilityPath = "Prefabs/Abilities/";

    public ShipController Owner { get; protected set; }
    
    public List<Ability> Abilities { get; private set; }
    public int AbilitiesCount { get; private set; }
    /// <summary>
    /// False until SetAbilitiesCount has run, so an empty list is not mistaken for a finished one.
    /// </summary>
    public bool AbilitiesInitialized { get { return _AbilitiesCountSet && AbilitiesCount == Abilities.Count; } }

    private bool _AbilitiesCountSet;

    private void Awake()
    {
        Abilities = new List<Ability>();
        Owner = GetComponentInParent<ShipController>();
    }

    public Ability GetAbility(AbilityType abilityType)
    {
        return Abilities.FirstOrDefault(a => a.Type == abilityType);
    }

    public T GetAbility<T>() where T : Ability
    {
        return Abilities.FirstOrDefault(a => a is T) as T;
    }

    public void SetAbilitiesCount(int count)
    {
        AbilitiesCount = count;
        _AbilitiesCountSet = true;
    }

    public void SpawnAbility(int viewID, string abilityName)
    {
        // The prefab path depends on the owner, so Awake must have found a ShipController before
        // this runs.
        var path = "Prefabs/Ships/" + Owner.ModelId + "/ability/" + abilityName;

        var ability = Resources.Load<Ability>(path);
        var abilitygo = Instantiate(ability, transform);

        abilitygo.AddPhotonView(viewID);
        Abilities.Add(abilitygo);

        // The level is the text after the last underscore, so "name_3" gives 3; int.Parse throws
        // if that text is not a number.
        var level = int.Parse(abilityName.Split('_').Last());
        abilitygo.AbilityLevel = level;
    }
}
