/*
 * Collects the local player's statistics for one battle: running damage, a count per achievement
 * type and a BattleResultData that is filled in as events arrive. The constructor sums the max
 * health of every ship on the local player's team, and AddDamage uses that sum to turn raw damage
 * into a 0–1 ratio. AddAchievement increments the matching BattleResultData counter and both
 * achievement dictionaries.
 */
using CommonProtocol;
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using DraviBex.SharedLogicBase;

public class BattleStats
{
	public BattleStats(ICollection<ShipController> ships)
	{
		PlayerBattleResultData = new BattleResultData();
      var sharedLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
      var battleRewardModule = sharedLogic.GetModule<BattleRewardModule>();
		// ShipController.LocalPlayerShip must already be set when this runs, since each ship's
		// team is compared with it.
		_TeamHeath = 0;
		foreach (var ship in ships)
		{
			if(ship.TeamIndex == ShipController.LocalPlayerShip.TeamIndex)
				_TeamHeath += ship.MaxHealth;
		}
		
		Achievements = new Dictionary<AchievementType, int>();
		LastAddedAchievements = new Dictionary<AchievementType, int>();
		// Every enum value is seeded with zero so the increment in AddAchievement never meets a
		// missing key; LastAddedAchievements starts empty and gains keys lazily.
		AchievementType[] achievements = Enum.GetValues(typeof(AchievementType)) as AchievementType[];
		foreach (var achievement in achievements)
		{
			Achievements.Add(achievement, 0);
		}
	}

	public double Damage { get; private set; }
	public BattleResultData PlayerBattleResultData { get; private set; }
	public Dictionary<AchievementType, int> Achievements { get; private set; }
	public Dictionary<AchievementType, int> LastAddedAchievements { get; private set; }

	readonly float _TeamHeath;

	public void SetTier(int tier)
	{
      PlayerBattleResultData.Tier = tier;
	}

   public void SetWinner(bool isWinner)
   {
      PlayerBattleResultData.HasWin = isWinner;
   }

	public void AddDamage(double damage)
	{
		Damage += damage;
      // Example: 500 total damage against a team health of 2000 stores 0.25; any total above 2000
      // stays at 1.
      PlayerBattleResultData.EnemyDamageClamp01 = (decimal) Mathf.Clamp01((float) (Damage / _TeamHeath));
	}

	public void AddAchievement(AchievementType type)
	{
		// Types without a case here still increment both dictionaries below.
		switch (type)
		{
			case AchievementType.TurretHit:
            PlayerBattleResultData.TurretHits++;
				break;
			case AchievementType.TorpedoHit:
            PlayerBattleResultData.TorpedoHits++;
				break;
			case AchievementType.RocketHit:
            PlayerBattleResultData.RocketHits++;
				break;
			case AchievementType.Kill:
            PlayerBattleResultData.Kills++;
				break;
			case AchievementType.CapturePoint:
            PlayerBattleResultData.CapturePoints++;
				break;
			case AchievementType.AssistCapturePoint:
            PlayerBattleResultData.HelpCapturePoints++;
				break;
		}
		Achievements[type]++;
		if(!LastAddedAchievements.ContainsKey(type))
			LastAddedAchievements.Add(type, 0);
		LastAddedAchievements[type]++;
	}
}
