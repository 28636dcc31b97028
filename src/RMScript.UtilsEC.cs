using RandomMapBuilder;

public partial class RMScript : RandomMap
{
    private static readonly string[] MarketResources = { "Food", "Wood", "Gold" };

    /**
     * Market Manager: for each AI player of the team, every interval seconds, when one of its resources stands at or
     * above sellAbove and another below buyBelow, grants sellAmount (negative: a sale) of the first and buyAmount of the second.
     */
    private void UtilsEC_AddMarketManager(int teamId, int sellAbove, int buyBelow, int sellAmount, int buyAmount, float interval)
    {
        for (int i = 1; i < cNumberPlayers; i++)
        {
            if (GetPlayerTeam(i) != teamId || IsPlayerHuman(i))
            {
                continue;
            }
            foreach (string sold in MarketResources)
            {
                foreach (string bought in MarketResources)
                {
                    if (sold == bought)
                    {
                        continue;
                    }
                    UtilsGT_CreateTimerTrigger("UtilsEC_Market_P" + i + "_" + sold + "_" + bought, interval, interval);
                    UtilsEC_AddResourceCondition(i, sold, ">=", sellAbove);
                    UtilsEC_AddResourceCondition(i, bought, "<", buyBelow);
                    TriggerEffect_GrantResources(i, sold, sellAmount);
                    TriggerEffect_GrantResources(i, bought, buyAmount);
                }
            }
        }
    }

    private void UtilsEC_AddResourceCondition(int playerId, string resource, string op, int value)
    {
        AddTriggerCondition("Player Resource");
        SetTriggerConditionParamInt("PlayerID", playerId);
        SetTriggerConditionParam("ResName", resource);
        SetTriggerConditionParam("Op", op);
        SetTriggerConditionParamInt("Value", value);
    }
}
