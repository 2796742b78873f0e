/*
 * Rebuilds the loot list under LootHost: existing children are removed first, then one ItemWidget
 * copy is created per LastBattleLoot entry from the battle reward module and given that entry's
 * item id and count.
 */
using DraviBex.SharedLogic.Modules;
using UnityEngine;

public class BattleLootWidget : MonoBehaviour
{
    public RewardViewWidget ItemWidget;

    public RectTransform LootHost;


    public void Rebuild()
    {
        Clear();
        Fill();
    }

    private void Clear()
    {
        Utils.ClearChildren(LootHost);
    }

    private void Fill()
    {
        var rewardMedule = Backend.SharedLogic.GetModule<BattleRewardModule>();
        var loot = rewardMedule.LastBattleLoot;
        for (int i = 0; i < loot.Count; i++)
        {
            var widget = Instantiate(ItemWidget, LootHost);
            widget.RefreshView(loot[i].ItemId, loot[i].Count);
        }

    }
}
