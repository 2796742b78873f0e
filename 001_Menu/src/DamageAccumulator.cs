/*
 * Logs timed damage entries and sums those falling inside a trailing time window. GetDamage walks
 * from the newest entry backwards and stops at the first one older than the window, so entries
 * must be added in non-decreasing time order for the sum to be right. Entries are never removed.
 */
using System.Collections.Generic;

public class DamageAccumulator
{
   private class DamageData
   {
      public float Time;
      public float Damage;
   }

   private readonly float _AccumulationInterval;
   private readonly List<DamageData> _Data = new List<DamageData>();

   public DamageAccumulator(float accumulationInterval)
   {
      _AccumulationInterval = accumulationInterval;
   }

   public void AddDamage(float time, float damage)
   {
      DamageData data = new DamageData
                        {
                           Time   = time,
                           Damage = damage
                        };

      _Data.Add(data);
   }

   public float GetDamage(float currentTime)
   {
      float trackedTime = currentTime - _AccumulationInterval;

      float damage = 0;
      for (var i = _Data.Count - 1; i >= 0; i--)
      {
         DamageData data = _Data[i];
         // Example: interval 5 at currentTime 12 counts entries at time 7 or later; one at 6.9
         // ends the scan.
         if (data.Time < trackedTime)
            break;
         damage += data.Damage;
      }

      return damage;
   }
}
