/*
 * Turns a player's civilization into proto and tech choices and writes them as trigger effects. A
 * proto name is the civilization name from CivNames, then "_", then a suffix from CivProtoSuffixes
 * or CivMilitarySuffixes, and TechTreeId turns tech names into ids. Both tables are enumerated, so
 * their order is the order of the effects. UtilsCH_ForbidAllUnits and UtilsCH_UpgradeTech open a
 * trigger of their own, while the other effect writers add to whichever trigger was created last
 * and so must follow one.
 */
using System.Collections.Generic;
using System.Linq;
using RandomMapBuilder;

public partial class RMScript : RandomMap
{
    // Tech name to tech id, for the names the script looks up. A civilization's own techs start with its name,
    // or end with "Civ" and its id.
    private static readonly Dictionary<string, int> TechTreeId = new Dictionary<string, int>
    {
        { "TechAge1", 1 }, { "TechAge2", 2 }, { "TechAge3", 3 }, { "TechAge4", 4 },
        { "TechWALciv1", 41 }, { "TechWALciv2", 42 }, { "TechWALciv3", 43 }, { "TechWALciv4", 44 },
        { "TechTOWciv1", 45 }, { "TechTOWciv2", 46 }, { "TechTOWciv3", 47 }, { "TechTOWciv4", 48 },
        { "TechTower2", 62 }, { "TechArmorWall1", 63 }, { "TechArmorWall2", 64 },
        { "TechMarketTribute1", 70 }, { "TechMarketTribute2", 71 },
        { "TechMeleeArmor1", 101 }, { "TechMeleeArmor2", 102 }, { "TechMeleeArmor3", 103 },
        { "TechPierceArmor1", 104 }, { "TechPierceArmor2", 105 }, { "TechPierceArmor3", 106 },
        { "TechMeleeAttack1", 107 }, { "TechMeleeAttack2", 108 }, { "TechMeleeAttack3", 109 },
        { "TechPierceAttack1", 110 }, { "TechPierceAttack2", 111 }, { "TechPierceAttack3", 112 },
        { "TechSlingerAttack1", 113 }, { "TechSlingerAttack2", 114 }, { "TechSlingerAttack3", 115 },
        { "RomanTechSlinger_Upgrade1", 1201 }, { "RomanTechBowman_Upgrade1", 1202 }, { "RomanTechHorseman_Upgrade1", 1203 },
        { "RomanTechBatteringRam_Upgrade1", 1204 }, { "RomanTechScorpio_Upgrade1", 1205 }, { "RomanTechOnager_Upgrade1", 1206 },
        { "TechWALciv1Civ5", 1491 }, { "TechWALciv2Civ5", 1492 }, { "TechWALciv3Civ5", 1493 }, { "TechWALciv4Civ5", 1494 },
        { "TechTOWciv1Civ5", 1495 }, { "TechTOWciv2Civ5", 1496 }, { "TechTOWciv3Civ5", 1497 }, { "TechTOWciv4Civ5", 1498 },
    };

    // A civilization's name is the prefix of its protos and of its own techs.
    private static readonly Dictionary<int, string> CivNames = new Dictionary<int, string>
    {
        { (int)SelmevoUtilsCH.SelmevoCivList.SelmevoCivList_Egyptian, "Egyptian" },
        { (int)SelmevoUtilsCH.SelmevoCivList.SelmevoCivList_Roman, "Roman" },
        { (int)SelmevoUtilsCH.SelmevoCivList.SelmevoCivList_Hittite, "Hittite" },
    };

    // Every civilization has these protos, its name and "_" before each.
    private static readonly string[] CivProtoSuffixes =
    {
        "Bldg_Fortress", "Bldg_GuardTower", "Bldg_StoreHouse", "WallConnector", "WallStraight1", "WallStraight2",
        "WallStraight5", "WallGate", "Villager",
    };

    /// <summary>
    /// Maps each military suffix to its attack type. UtilsCH_GetMilitaryByAttackType filters on
    /// that type, which gives two Melee and four Ranged protos per civilization.
    /// </summary>
    private static readonly Dictionary<string, UnitAttackInfo> CivMilitarySuffixes = new Dictionary<string, UnitAttackInfo>
    {
        { "Arc_Slinger", UnitAttackInfo.Ranged }, { "Arc_Bowman", UnitAttackInfo.Ranged }, { "Cav_Horseman", UnitAttackInfo.Melee },
        { "Sie_BatteringRam", UnitAttackInfo.Melee }, { "Sie_Scorpio", UnitAttackInfo.Ranged }, { "Sie_Onager", UnitAttackInfo.Ranged },
    };

    /// <summary>
    /// Throws KeyNotFoundException when GetPlayerCiv does not know the player or the civ is not one
    /// of the three in CivNames. For example, civ 2 with "Villager" gives "Roman_Villager".
    /// </summary>
    private string UtilsCH_GetProto(int playerId, string suffix)
    {
        return CivNames[GetPlayerCiv(playerId)] + "_" + suffix;
    }

    /// <summary>
    /// Gives fifteen names: the nine CivProtoSuffixes, then the six military keys. The sequence is
    /// lazy, so each enumeration builds the names again and reads the player's civ once per name.
    /// </summary>
    private IEnumerable<string> UtilsCH_GetAllProtos(int playerId)
    {
        return CivProtoSuffixes.Concat(CivMilitarySuffixes.Keys).Select(suffix => UtilsCH_GetProto(playerId, suffix));
    }

    private string UtilsCH_GetFortress(int playerId) { return UtilsCH_GetProto(playerId, "Bldg_Fortress"); }
    private string UtilsCH_GetGuardtower(int playerId) { return UtilsCH_GetProto(playerId, "Bldg_GuardTower"); }
    private string UtilsCH_GetVillager(int playerId) { return UtilsCH_GetProto(playerId, "Villager"); }

    /// <summary>
    /// ToList takes a copy. For Ranged and a Roman player it holds Roman_Arc_Slinger,
    /// Roman_Arc_Bowman, Roman_Sie_Scorpio and Roman_Sie_Onager, in table order.
    /// </summary>
    private List<string> UtilsCH_GetMilitaryByAttackType(int playerId, UnitAttackInfo attackType)
    {
        return CivMilitarySuffixes.Where(m => m.Value == attackType).Select(m => UtilsCH_GetProto(playerId, m.Key)).ToList();
    }

    /**
     * Forbid All Units, in a trigger of its own that the rest of the player's set-up joins.
     */
    private void UtilsCH_ForbidAllUnits(int playerId)
    {
        // UtilsGT_CreateTrigger adds "_" and a running number to the name. The forbids below, and
        // every later effect until the next trigger is created, go into this trigger.
        UtilsGT_CreateTrigger("UtilsCH_SetupPlayer_P" + playerId);
        foreach (string protoUnit in UtilsCH_GetAllProtos(playerId))
        {
            // Adds one forbid effect per proto, fifteen in all, in the order of
            // UtilsCH_GetAllProtos.
            TriggerEffect_ForbidAndDisableUnit(playerId, protoUnit);
        }
    }

    private void UtilsCH_EnableUnitTypeBySuffix(int playerId, string suffix)
    {
        // Matches by ending, so a suffix picks every proto whose name ends with it, and a suffix
        // that no proto has adds no effect. This method never opens a trigger of its own.
        foreach (string protoUnit in UtilsCH_GetAllProtos(playerId).Where(p => p.EndsWith(suffix)))
        {
            TriggerEffect_UnforbidAndEnableUnit(playerId, protoUnit);
        }
    }

    /**
     * Disable All Civ Tech: the shared techs and the civilization's own, not those of another civilization.
     */
    private void UtilsCH_DisableAllCivTech(int playerId)
    {
        int civ = GetPlayerCiv(playerId);
        foreach (KeyValuePair<string, int> tech in TechTreeId)
        {
            // Skips a tech that belongs to another civilization, either by that civilization's
            // name as a prefix or by the ending "Civ" plus its id. For a Roman player, RomanTech
            // names are kept and TechWALciv1Civ5 is skipped by its Civ5 ending; for an Egyptian
            // player, the RomanTech names are skipped. TechWALciv1 is kept, because its lowercase
            // "civ1" does not match "Civ1".
            if (!CivNames.Any(other => other.Key != civ && (tech.Key.StartsWith(other.Value) || tech.Key.EndsWith("Civ" + other.Key))))
            {
                // Sets status 0 for every kept tech, in TechTreeId order, including the ages and
                // the shared techs.
                TriggerEffect_SetTechStatus(playerId, tech.Value, (int)TechTriggerState.TechTriggerState_Unobtainable);
            }
        }
    }

    private int UtilsCH_GetAgeTechID(int playerId, int age)
    {
        // Only ages 1 to 4 have an entry, so any other age throws KeyNotFoundException. The player
        // does not change the id.
        return TechTreeId["TechAge" + age];
    }

    /** The Hittite civilization has its own wall and tower techs. */
    private int UtilsCH_GetMiscTechByTypeAndAge(int playerId, MiscTechType techType, int age)
    {
        int hittite = (int)SelmevoUtilsCH.SelmevoCivList.SelmevoCivList_Hittite;
        // The key is techType's name, then "civ", then the age. TechTOW with age 3 gives
        // "TechTOWciv3", id 47, or for a Hittite player "TechTOWciv3Civ5", id 1497. Ages outside 1
        // to 4 throw KeyNotFoundException.
        return TechTreeId[techType + "civ" + age + (UtilsCH_IsCivMatching(playerId, hittite) ? "Civ" + hittite : "")];
    }

    private bool UtilsCH_IsCivMatching(int playerId, int civ)
    {
        return GetPlayerCiv(playerId) == civ;
    }

    private void UtilsCH_UpgradeTech(int playerId, TechLevelSet techs, float seconds)
    {
        // With timed false the seconds are not read, so the techs go on an untimed trigger.
        UtilsCH_UpgradeTech(playerId, techs, seconds, false);
    }

    /**
     * Upgrade Tech: completes the set's techs for the player, on a timer at seconds where timed, else at once.
     */
    private void UtilsCH_UpgradeTech(int playerId, TechLevelSet techs, float seconds, bool timed)
    {
        // For level 2 and player 3 this is "UtilsCH_UpgradeTech_L2_P3", and UtilsGT adds "_" and a
        // number. The level is used as given, even outside 1 to 4.
        string kind = "UtilsCH_UpgradeTech_L" + techs.Level + "_P" + playerId;
        if (timed)
        {
            // An interval of 0 makes the timer fire once, at the given seconds, with no loop.
            UtilsGT_CreateTimerTrigger(kind, seconds, 0);
        }
        else
        {
            UtilsGT_CreateTrigger(kind);
        }
        // A level outside 1 to 4 has no techs, so its trigger is left with no effect. A tech name
        // missing from TechTreeId throws KeyNotFoundException after the trigger already exists.
        foreach (string tech in techs.Techs)
        {
            TriggerEffect_SetTechStatus(playerId, TechTreeId[tech], (int)TechTriggerState.TechTriggerState_Completed);
        }
    }
}
