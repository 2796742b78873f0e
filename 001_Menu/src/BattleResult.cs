/*
 * Plain data holder grouping damage, reward quality, end reason and result data.
 */
using CommonProtocol;

public class BattleResult
{
   public int Damage;
   public decimal RewardQuality;
   public EndGameReason EndGameReason;
   public BattleResultData BattleResultData;
}
