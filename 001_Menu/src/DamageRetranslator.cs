/*
 * Passes all damage to the nearest IDamagable on a parent object, which is found once in Awake.
 */
using UnityEngine;

public class DamageRetranslator : MonoBehaviour, IDamagable {
    #region IDamagable implementation
    public IDamagable RetranslationTarget { get; private set; }

    void Awake() {
        // The object itself is not searched, and the walk stops at the first parent that has one.
        // If none is found, the target stays null and ApplyDamage throws NullReferenceException.
        for (Transform parentTransform = transform.parent; RetranslationTarget == null && parentTransform != null; parentTransform = parentTransform.transform.parent) {
            RetranslationTarget = parentTransform.GetComponent<IDamagable>();
        }
    }

    public void ApplyDamage(Damage damage) {
        RetranslationTarget.ApplyDamage(damage);
    }

    #endregion
}
