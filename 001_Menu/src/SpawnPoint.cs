using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    [ReadOnly]
    [SerializeField]
    private short _ID;

    public int TeamIndex;

    public short ID
    {
        get { return _ID; }
    }

    public bool Taken { get; private set; }

    private void Awake()
    {
        SpawnSystem.RegisterSpawnPoint(this);
    }

    private void OnDestroy()
    {
        SpawnSystem.UnregisterSpawnPoint(this);
    }

    public void MarkTaken()
    {
        Taken = true;
    }

    /// <summary>
    /// For example, TeamIndex 1 with sibling index 2 gives ID 102. With more than 100 siblings, IDs
    /// overlap the next team's range.
    /// </summary>
    private void OnValidate()
    {
        // Should only be assigned once and not changed as it is network parameter
        _ID = (short)(transform.GetSiblingIndex() + TeamIndex * 100);
    }
}
