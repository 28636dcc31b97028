using System.Collections.Generic;
using RandomMapBuilder;

public partial class RMScript : RandomMap
{
    private static readonly string[] TimesOfDay = { "Morning", "Noon", "Afternoon", "Evening" };

    /**
     * Modify Unit Health: adds hitpoints, then a fraction of the unit's hit points.
     */
    private void UtilsCT_ModifyUnitHealth(int playerId, string protoUnit, float hitpoints, float fraction)
    {
        UtilsGT_CreateTrigger("UtilsCT_ModifyUnitHealth_P" + playerId);
        TriggerEffect_ModifyProtounit(playerId, protoUnit, ModifyProtoUnitFields.Health, hitpoints);
        TriggerEffect_ModifyProtounit(playerId, protoUnit, ModifyProtoUnitFields.Health, fraction, "Relative");
    }

    private void UtilsCT_ModifyUnitMeleeDPS(int playerId, string protoUnit, float f1, float f2, float f3, float f4)
    {
        UtilsCT_ModifyUnitDPS(playerId, new List<string> { protoUnit }, f1, f2, f3, f4, true);
    }

    private void UtilsCT_ModifyUnitRangedDPS(int playerId, string protoUnit, float f1, float f2, float f3, float f4)
    {
        UtilsCT_ModifyUnitDPS(playerId, new List<string> { protoUnit }, f1, f2, f3, f4, false);
    }

    /**
     * Modify Unit DPS: adds the four factors, as fractions of the unit's DPS, to its four melee or ranged DPS fields.
     */
    private void UtilsCT_ModifyUnitDPS(int playerId, List<string> protoUnits, float f1, float f2, float f3, float f4, bool melee)
    {
        UtilsGT_CreateTrigger("UtilsCT_ModifyUnitDPS_P" + playerId);
        UtilsCT_AddDPSEffects(playerId, protoUnits, new[] { f1, f2, f3, f4 }, melee);
    }

    /**
     * DPS Pop Check: once the human player's population reaches population, raises the AI player's DPS by delta.
     */
    private void UtilsCT_SetDPSPopCheckToggle(float delta, List<string> protoUnits, int aiPlayerId, int humanPlayerId, int population, bool melee)
    {
        UtilsGT_CreateTrigger("UtilsCT_DPSPopCheck_P" + aiPlayerId + "_P" + humanPlayerId + "_" + population);
        AddTriggerCondition("Player Population");
        SetTriggerConditionParamInt("PlayerID", humanPlayerId);
        SetTriggerConditionParam("Op", ">=");
        SetTriggerConditionParamInt("Count", population);
        UtilsCT_AddDPSEffects(aiPlayerId, protoUnits, new[] { delta, delta, delta, delta }, melee);
    }

    private void UtilsCT_AddDPSEffects(int playerId, List<string> protoUnits, float[] factors, bool melee)
    {
        ModifyProtoUnitFields firstField = melee ? ModifyProtoUnitFields.MeleeDPS1 : ModifyProtoUnitFields.RangedDPS1;
        foreach (string protoUnit in protoUnits)
        {
            for (int k = 0; k < factors.Length; k++)
            {
                TriggerEffect_ModifyProtounit(playerId, protoUnit, firstField + k, factors[k], "Relative");
            }
        }
    }

    /**
     * Day Night Cycle: carries the lighting round the four times of day from startingTod (1 to 4), fading
     * over fadeTime seconds at each change. Morning, Noon and Afternoon last dayLength seconds, Evening nightLength.
     */
    private void UtilsCT_StartDayNightCycle(int startingTod, float fadeTime, float dayLength, float nightLength)
    {
        float roundLength = 3 * dayLength + nightLength;
        float seconds = 0;
        for (int k = 0; k < TimesOfDay.Length; k++)
        {
            string lightSet = TimesOfDay[(startingTod - 1 + k) % TimesOfDay.Length];
            UtilsGT_CreateTimerTrigger("UtilsCT_DayNightCycle_" + lightSet, seconds, roundLength);
            TriggerEffect_SetLighting(lightSet, fadeTime);
            seconds += lightSet == "Evening" ? nightLength : dayLength;
        }
    }
}
