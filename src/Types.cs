/** The fields that the UtilsCT_ helpers modify; each goes to the game as its integer value. */
public enum ModifyProtoUnitFields
{
    Health,
    MeleeDPS1, MeleeDPS2, MeleeDPS3, MeleeDPS4,
    RangedDPS1, RangedDPS2, RangedDPS3, RangedDPS4,
}

public enum TechTriggerState
{
    TechTriggerState_Unobtainable = 0,
    TechTriggerState_Completed = 2,
}

public enum TriggerCondition
{
    ConditionType_Timer = 4,
}

public enum UnitAttackInfo { Melee, Ranged }

public enum MiscTechType { TechWAL, TechTOW }

public static class SelmevoUtilsCH
{
    /** The civilization ids that the game gives players. */
    public enum SelmevoCivList
    {
        SelmevoCivList_Egyptian = 1,
        SelmevoCivList_Roman = 2,
        SelmevoCivList_Hittite = 5,
    }
}

/** The techs of one level, 1 to 4, by their TechTreeId names; a level outside these has none. */
public class TechLevelSet
{
    private static readonly string[][] Levels =
    {
        new[] { "TechMeleeArmor1", "TechPierceArmor1", "TechMeleeAttack1", "TechPierceAttack1", "TechSlingerAttack1" },
        new[] { "TechMeleeArmor2", "TechPierceArmor2", "TechMeleeAttack2", "TechPierceAttack2", "TechSlingerAttack2" },
        new[] { "TechMeleeArmor3", "TechPierceArmor3", "TechMeleeAttack3", "TechPierceAttack3", "TechSlingerAttack3" },
        new[] { "TechArmorWall1", "TechArmorWall2", "TechTower2" },
    };

    public int Level { get; }
    public string[] Techs { get; }

    public TechLevelSet(int level)
    {
        Level = level;
        Techs = level >= 1 && level <= Levels.Length ? Levels[level - 1] : new string[0];
    }
}
