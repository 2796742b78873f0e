using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using CommonProtocol;
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Helpers shared by the menu and the battle. Most are extensions, so they can be called either
/// way: Utils.ToSpacedString(n) or n.ToSpacedString().
/// </summary>
public static class Utils
{
    /// <summary>
    /// The start of unix time. SharedTime reads no later than this until it has synced.
    /// </summary>
    public static readonly DateTime UnixTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Numbers are grouped in threes with spaces: 12345 shows as "12 345".
    /// </summary>
    private static readonly NumberFormatInfo _SpacedFormat = new NumberFormatInfo { NumberGroupSeparator = " ", NumberDecimalSeparator = "." };

    private static readonly int[] _RomanValues = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
    private static readonly string[] _RomanNumerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

    #region Strings

    public static bool IsNullOrEmpty(string value)
    {
        return string.IsNullOrEmpty(value);
    }

    public static string ToSpacedString(this int value)
    {
        return value.ToString("#,0", _SpacedFormat);
    }

    /// <summary>
    /// Keeps up to two decimals, so a price of 9.98 stays 9.98 and 10 shows as "10".
    /// </summary>
    public static string ToSpacedString(this float value)
    {
        return value.ToString("#,0.##", _SpacedFormat);
    }

    public static string ToRomanString(this int value)
    {
        var result = new StringBuilder();

        for (int i = 0; i < _RomanValues.Length; i++)
        {
            while (value >= _RomanValues[i])
            {
                value -= _RomanValues[i];
                result.Append(_RomanNumerals[i]);
            }
        }

        return result.ToString();
    }

    /// <summary>
    /// Minutes are not wrapped at an hour: 3725 seconds shows as "62:05".
    /// </summary>
    public static string GetFormattedTimeMMSS(int seconds)
    {
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    public static string GetFormattedTimeMMSS(float seconds)
    {
        return GetFormattedTimeMMSS((int) seconds);
    }

    /// <summary>
    /// Adds hundredths of a second: 9.456 shows as "00:09:45".
    /// </summary>
    public static string GetFormattedTimeMMSSmm(float seconds)
    {
        return GetFormattedTimeMMSS(seconds) + string.Format(":{0:00}", (int) (seconds * 100) % 100);
    }

    /// <summary>
    /// Instantiate names a copy "Name(Clone)"; this gives back "Name".
    /// </summary>
    public static string RemoveClonePostfix(this string name)
    {
        return name.Replace("(Clone)", string.Empty);
    }

    /// <summary>
    /// Cuts the currency signs and words from both ends of a store price: "$4.99" gives "4.99",
    /// "1 234,00 руб." gives "1 234,00".
    /// </summary>
    public static string TrimNotNumericSymbols(this string price)
    {
        int start = 0;
        int end = price.Length - 1;

        while (start <= end && !char.IsDigit(price[start]))
            start++;

        while (end >= start && !char.IsDigit(price[end]))
            end--;

        return price.Substring(start, end - start + 1);
    }

    /// <summary>
    /// Keeps only the digits and dots, so the result parses as a number: "1.99 $" gives "1.99".
    /// </summary>
    public static string RemoveNotNumericSymbols(string price)
    {
        return new string(price.Where(a => char.IsDigit(a) || a == '.').ToArray());
    }

    #endregion

    #region Collections

    public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
    {
        return collection == null || collection.Count == 0;
    }

    public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
    {
        foreach (T item in collection)
        {
            action(item);
        }
    }

    /// <summary>
    /// Index of the first element that matches, or -1 when none does.
    /// </summary>
    public static int FirstIndex<T>(this T[] array, Func<T, bool> predicate)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (predicate(array[i]))
                return i;
        }

        return -1;
    }

    #endregion

    #region Time

    /// <summary>
    /// Whole seconds since the start of unix time.
    /// </summary>
    public static long TotalSeconds(this DateTime time)
    {
        return (long) (time - UnixTime).TotalSeconds;
    }

    /// <summary>
    /// Runs the action after the delay; a delay of 0 still waits one frame. Real time keeps
    /// counting while the time scale is 0.
    /// </summary>
    public static void DelayedAction(this MonoBehaviour behaviour, float delay, Action action, bool realTime = false)
    {
        behaviour.StartCoroutine(DelayedActionTask(delay, action, realTime));
    }

    private static IEnumerator DelayedActionTask(float delay, Action action, bool realTime)
    {
        if (realTime)
            yield return new WaitForSecondsRealtime(delay);
        else
            yield return new WaitForSeconds(delay);

        action();
    }

    #endregion

    #region Unity

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the children are still counted until then.
    /// </summary>
    public static void ClearChildren(Transform parent)
    {
        foreach (Transform child in parent)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// The first descendant with this name, searched depth first, or null.
    /// </summary>
    public static GameObject FindInChildren(this GameObject gameObject, string name)
    {
        foreach (Transform child in gameObject.transform)
        {
            GameObject found = child.name == name ? child.gameObject : child.gameObject.FindInChildren(name);

            if (found != null)
                return found;
        }

        return null;
    }

    /// <summary>
    /// Maps a 0..1 value into the range: 0.5 in (0.2, 0.6) gives 0.4.
    /// </summary>
    public static float GetMapValue(Vector2 range, float value)
    {
        return Mathf.Lerp(range.x, range.y, value);
    }

    /// <summary>
    /// Euler angles of the rotation in -180..180 rather than 0..360: 270 becomes -90.
    /// </summary>
    public static Vector3 DifferenceWithMaxEulerAngel(Quaternion rotation)
    {
        Vector3 angles = rotation.eulerAngles;
        return new Vector3(ToSignedAngle(angles.x), ToSignedAngle(angles.y), ToSignedAngle(angles.z));
    }

    private static float ToSignedAngle(float angle)
    {
        return angle > 180f ? angle - 360f : angle;
    }

    /// <summary>
    /// The angle from one direction to another, positive when turning clockwise about the axis.
    /// </summary>
    public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
    {
        return Vector3.SignedAngle(from, to, axis);
    }

    public static float GetLength(this NavMeshPath path)
    {
        float length = 0f;

        for (int i = 1; i < path.corners.Length; i++)
        {
            length += Vector3.Distance(path.corners[i - 1], path.corners[i]);
        }

        return length;
    }

    public static void DrawDebug(NavMeshPath path, Color color, float duration)
    {
        for (int i = 1; i < path.corners.Length; i++)
        {
            Debug.DrawLine(path.corners[i - 1], path.corners[i], color, duration);
        }
    }

    /// <summary>
    /// Calls the RPC by the name of the method given, so renaming the method cannot break the call.
    /// </summary>
    public static void RPC(this PhotonView photonView, Delegate method, PhotonTargets target, params object[] parameters)
    {
        photonView.RPC(method.Method.Name, target, parameters);
    }

    #endregion

    #region Ships

    /// <summary>
    /// The buffs of the captain's skills at their levels. A buff belongs to a skill level through
    /// its owner id, e.g. "Gunnery_2" for level 2 of Gunnery, and holds the whole value at that
    /// level.
    /// </summary>
    public static ICollection<BuffDef> CreatePlayerBuffs(Dictionary<string, int> skills, List<BuffDef> buffs)
    {
        var ownerIds = new HashSet<string>(skills.Select(a => a.Key + "_" + a.Value));
        return buffs.Where(a => ownerIds.Contains(a.OwnerId)).ToList();
    }

    /// <summary>
    /// The skill buffs that act on this ship: those for its type (BuffShipType follows the order
    /// of ShipType) and those tied to no type.
    /// </summary>
    public static ICollection<BuffDef> CreateShipBuffs(ICollection<BuffDef> buffs, ShipData shipData, int shipTypeIndex)
    {
        return buffs.Where(a => a.ShipType == BuffShipType.None || (int) a.ShipType == shipTypeIndex).ToList();
    }

    /// <summary>
    /// The prefab name of the ship's first ability, "&lt;AbilityType&gt;_&lt;level&gt;" (e.g.
    /// "Heal_3"), or null when the ship has none (level 0). The parts' stats are summed in the
    /// stat cache, not in the fields, so they are read as raw values.
    /// </summary>
    public static string GetFirstAbilityName(ShipStats stats)
    {
        return GetAbilityName(stats.GetRawFieldValue(ShipStatName.FirstAbilityId), stats.GetRawFieldValue(ShipStatName.FirstAbilityLevel));
    }

    public static string GetSecondAbilityName(ShipStats stats)
    {
        return GetAbilityName(stats.GetRawFieldValue(ShipStatName.SecondAbilityId), stats.GetRawFieldValue(ShipStatName.SecondAbilityLevel));
    }

    private static string GetAbilityName(int abilityId, int level)
    {
        return level > 0 ? (AbilityType) abilityId + "_" + level : null;
    }

    #endregion
}
