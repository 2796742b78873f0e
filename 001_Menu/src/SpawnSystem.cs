/*
 * Static registry of spawn points. FindSpawnPoint re-sorts the list by ID and returns the
 * lowest-ID free point of a team; GetSpawnPoint finds one by an encoded ID.
 */
using System.Collections.Generic;
using System.Linq;

public static class SpawnSystem
{
   private static List<SpawnPoint> _SpawnPoints = new List<SpawnPoint>();
   public static void RegisterSpawnPoint(SpawnPoint point) { _SpawnPoints.Add(point); }
   public static void UnregisterSpawnPoint(SpawnPoint point) { _SpawnPoints.Remove(point); }

   public static SpawnPoint FindSpawnPoint(int teamIndex)
   {
      _SpawnPoints = _SpawnPoints.OrderBy(a => a.ID).ToList();
      // First throws InvalidOperationException when no point matches.
      return _SpawnPoints.First(a => a.Taken == false && a.TeamIndex == teamIndex);
   }

   public static SpawnPoint GetSpawnPoint(int teamIndex, int id)
   {
      // Example: team 2, id 5 gives code 205.
      var code = teamIndex * 100 + id;
      return _SpawnPoints.First(a => a.ID == code);
   }
}
