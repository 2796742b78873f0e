using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProjectilePool : MonoBehaviour
{
    #region Public Properties

    public Projectile Template { get; set; }

    #endregion Public Properties

    #region Private Fields

    private readonly List<Projectile> _Projectiles = new List<Projectile>();

    #endregion Private Fields

    #region Private Methods

    private void Awake()
    {
        // PoolHost.Instance must exist by the time the pool awakes.
        transform.SetParent(PoolHost.Instance.transform);
    }

    #endregion Private Methods

    #region Public Methods

    /// <summary>
    /// Gets the first available projectile or adds new one to the pool if no projectiles are available.
    /// </summary>
    /// <returns>Projectile instance for Local Player.</returns>
    public Projectile GetProjectile()
    {
        // Available means inactive. A projectile that never deactivates makes the pool grow on
        // every shot. The lookup is a linear scan.
        Projectile result = _Projectiles.FirstOrDefault(a => !a.gameObject.activeSelf);
        if (result == null)
        {
            result = AddProjectile();
        }
        return result;
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Creates an instance of projectile on the pool.
    /// </summary>
    /// <returns>Projectile instance for Local Player.</returns>
    private Projectile AddProjectile()
    {
        // Template must be set before the first request. New instances start inactive, so the
        // caller's activation is what runs OnEnable.
        Projectile result = Instantiate(Template);
        result.transform.SetParent(transform);
        result.gameObject.SetActive(false);
        _Projectiles.Add(result);
        return result;
    }

    #endregion Private Methods
}
