using UnityEngine;

public static class GameObjectExtensions {
    // simple, but using the new .activeInHierarchy
    public static bool GetActive(this GameObject target) {
        // activeInHierarchy is false when any parent is inactive, unlike activeSelf.
        return target.activeInHierarchy;
    }
}
