using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RandomMapBuilder;
using Xunit;

public class RMScriptTests
{
    /// <summary>
    /// Read once, when the class is first used, from sample-scenario.xml in the working directory.
    /// </summary>
    private static readonly string Sample = File.ReadAllText("sample-scenario.xml");

    /** Does the game's part: the scenario in a file, the variables as name=value, then Main(). */
    private static RMScript Run(string variables, string scenario = null, int seed = 0)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, scenario ?? Sample);
        // A fixed seed makes every RandInt draw repeat from run to run; the seed is 0 by default.
        var map = new RMScript { Random = new Random(seed) };
        // Set before the other variables, so a scenarioFile among them replaces the temp file's
        // path; "scenarioFile=" gives an empty path.
        map.Variables["scenarioFile"] = file;
        // Splits on spaces, so a value cannot hold a space. Every pair must hold "=", or
        // nameValue[1] throws.
        foreach (string pair in variables.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] nameValue = pair.Split('=', 2);
            map.Variables[nameValue[0]] = nameValue[1];
        }
        map.Main();
        return map;
    }

    private static IEnumerable<Trigger> Named(RMScript map, string prefix) => map.Triggers.Where(t => t.Name.StartsWith(prefix));

    /// <summary>
    /// Matches name and value with KeyValuePair equality, so the value's type counts: a boxed int 3
    /// does not equal 3f.
    /// </summary>
    private static bool Has(TriggerPart part, string param, object value) => part.Params.Contains(new KeyValuePair<string, object>(param, value));

    private static string Describe(TriggerPart part) => part.Name + "(" + string.Join(", ", part.Params.Select(p => p.Key + "=" + p.Value)) + ")";

    /// <summary>
    /// The indexer takes the first parameter of that name and throws when it is missing. Statuses
    /// print as numbers, for example "62:2".
    /// </summary>
    private static string Techs(Trigger trigger) =>
        string.Join(" ", trigger.Effects.Where(e => e.Name == "Set Tech Status").Select(e => e["TechID"] + ":" + e["Status"]));

    private static string Protos(Trigger trigger, string effect) =>
        string.Join(" ", trigger.Effects.Where(e => e.Name == effect).Select(e => e["ProtoUnit"]));

    /** The hit points added to a player's protos, as proto=hitpoints. */
    private static string HitPoints(RMScript map, int playerId) => string.Join(" ", map.Triggers.SelectMany(t => t.Effects)
        .Where(e => Has(e, "PlayerID", playerId) && Has(e, "Field", (int)ModifyProtoUnitFields.Health) && Has(e, "Relativity", "Absolute"))
        .Select(e => e["ProtoUnit"] + "=" + e["Delta"]));

    [Fact]
    public void LoadsTheQuestMapAndPlacesTheMainPlayer()
    {
        RMScript map = Run("");
        Assert.Equal((0.81f, 0.6f), map.PlayerLocations[1]);
        Assert.Equal(3, map.Placements.Count(p => p.Group == "questTargets"));
        Assert.Equal("Done.", map.Status.Last());

        // An empty scenarioFile must end on the failure status and leave no locations, placements
        // or triggers.
        RMScript failed = Run("scenarioFile=");
        Assert.Equal("Failed to load. Invalid scenarioFile.", failed.Status.Last());
        Assert.Empty(failed.PlayerLocations);
        Assert.Empty(failed.Placements);
        Assert.Empty(failed.Triggers);
    }

    [Fact]
    public void PlacesAHumanCoopPartnerOnly()
    {
        RMScript coop = Run("CoopPlayerID=2");
        Assert.Equal((0.23f, 0.86f), coop.PlayerLocations[2]);
        Assert.Contains(new Placement("Egyptian_Villager", 2, 0.23f, 0.86f, 20, "starting villagers2"), coop.Placements);
        // The storehouse enable must be the last enable effect on the coop player's Force_Age_4
        // trigger.
        Assert.EndsWith("Egyptian_Bldg_StoreHouse", Protos(coop.Triggers.Single(t => t.Name == "Force_Age_4_P2"), "Unforbid and Enable Unit"));

        // As the checks below expect, naming slot 3 as the coop player must leave it unplaced and
        // give it neither triggers nor the storehouse.
        RMScript aiSlot = Run("CoopPlayerID=3");
        Assert.Equal(new[] { 1 }, aiSlot.PlayerLocations.Keys);
        Assert.DoesNotContain(aiSlot.Placements, p => p.Player == 3);
        Assert.DoesNotContain(aiSlot.Triggers, t => t.Name.EndsWith("_P3") || Protos(t, "Unforbid and Enable Unit").Contains("StoreHouse"));
    }

    [Fact]
    public void SetsTheLighting()
    {
        Assert.Equal("Noon", Run("lighting=Noon IsREPEAT=true").LightingSet);
        Assert.Null(Run("").LightingSet);
        // Twenty seeds must between them draw each of the four lighting sets, and no other set.
        var picks = Enumerable.Range(0, 20).Select(seed => Run("IsREPEAT=true", seed: seed).LightingSet).ToHashSet();
        Assert.Equal(new HashSet<string> { "MinoanMorning", "Noon", "Afternoon", "Evening" }, picks);

        RMScript cycle = Run("UseDayNigthCycle=true");
        Assert.Null(cycle.LightingSet);
        Assert.Equal(new[] { "Set Lighting(SetName=Morning, FadeTime=120)", "Set Lighting(SetName=Noon, FadeTime=120)",
                "Set Lighting(SetName=Afternoon, FadeTime=120)", "Set Lighting(SetName=Evening, FadeTime=120)" },
            Named(cycle, "UtilsCT_DayNightCycle_").Select(t => Describe(t.Effects.Single())));
        // Starting at Morning, each of Morning, Noon and Afternoon adds dayLength, so the offsets
        // 0, 230, 460 and 690 mean a day length of 230 seconds. Evening's length only enters the
        // loop interval.
        Assert.Equal("0 230 460 690", string.Join(" ", Named(cycle, "UtilsCT_DayNightCycle_").Select(t => t.Conditions.Single()["Seconds"])));
    }

    [Theory]
    [InlineData("", -0.3f, "40:0.1 50:0.05 60:0.05 70:0.1", 350)]
    [InlineData("IsREPEAT=true", -0.2f, "30:0.1 40:0.05 50:0.05 80:0.1 120:0.1 160:0.1", 500)]
    [InlineData("IsREPEAT=true bIsELITE=true", -0.5f, "30:0.1 40:0.05 50:0.05 80:0.1 120:0.1 160:0.1", 500)]
    [InlineData("IsREPEAT=true bIsELITE=true IsLEGENDARY=true", -0.2f, "30:0.1 40:0.1 50:0.1 80:0.2 120:0.2 160:0.2 180:0.2", 800)]
    public void SetsTheEnemyDifficulty(string variables, float cut, string steps, int marketAmount)
    {
        // Two humans, 1 and 2, face team 2, whose AI players 3 and 4 are checked.
        RMScript map = Run("CoopPlayerID=2 EnemyTeamID=2 " + variables);
        foreach (int ai in new[] { 3, 4 })
        {
            // Two humans, but one cut of the four DPS fields of the two melee and four ranged protos.
            IEnumerable<TriggerPart> cuts = Named(map, "UtilsCT_ModifyUnitDPS_P" + ai).SelectMany(t => t.Effects);
            Assert.Equal(6 * 4, cuts.Count(e => Has(e, "Delta", cut)));
            foreach (int human in new[] { 1, 2 })
            {
                foreach (var field in new[] { ModifyProtoUnitFields.MeleeDPS1, ModifyProtoUnitFields.RangedDPS1 })
                {
                    var toggles = Named(map, "UtilsCT_DPSPopCheck_P" + ai + "_P" + human + "_").Where(t => Has(t.Effects[0], "Field", (int)field));
                    // Each step reads "population:delta" from the toggle's Count condition and its
                    // first effect, in creation order. The same steps must hold for both humans
                    // and for both melee and ranged.
                    Assert.Equal(steps, string.Join(" ", toggles.Select(t => t.Conditions.Single()["Count"] + ":" + t.Effects[0]["Delta"])));
                }
            }
            List<Trigger> markets = Named(map, "UtilsEC_Market_P" + ai).ToList();
            // Three resources give six ordered sell and buy pairs, and each pair has its own timer
            // trigger.
            Assert.Equal(6, markets.Count);
            // Each market trigger holds two grants: -1000 of the sold resource, then marketAmount
            // of the bought one.
            Assert.All(markets, t => Assert.Equal(new object[] { -1000, marketAmount }, t.Effects.Select(e => e["Amount"])));
        }
        Assert.Empty(Named(map, "UtilsCT_ModifyUnitDPS_P1"));
        // Player 2 is human, and the market manager skips human players.
        Assert.Empty(Named(map, "UtilsEC_Market_P2"));
    }

    [Theory]
    [InlineData("IsREPEAT=true", "Egyptian_Bldg_Fortress=15000", "L1@480 L2@900 L3@1200 L4@1800")]
    [InlineData("IsREPEAT=true IsLEGENDARY=true", "Egyptian_Bldg_Fortress=15000 Egyptian_Bldg_GuardTower=5000", "L1@240 L2@450 L3@600 L4@900")]
    public void BoostsTheEnemyOnRepeatRuns(string variables, string hitpoints, string upgrades)
    {
        RMScript map = Run(variables);
        Assert.Equal(hitpoints, HitPoints(map, 3));
        // Part 2 of a name such as "UtilsCH_UpgradeTech_L1_P3_n" is the level, which is paired
        // here with the timer's Seconds.
        Assert.Equal(upgrades, string.Join(" ", Named(map, "UtilsCH_UpgradeTech_").Where(t => t.Name.Contains("_P3_"))
            .Select(t => t.Name.Split('_')[2] + "@" + t.Conditions.Single()["Seconds"])));
        // Level 3 is TechMeleeArmor3 to TechSlingerAttack3, ids 103 to 115 in steps of 3, each
        // completed with status 2.
        Assert.Equal("103:2 106:2 109:2 112:2 115:2", Techs(Named(map, "UtilsCH_UpgradeTech_L3_P3").Single()));
        // Without IsREPEAT, the enemy's protos gain no hit points.
        Assert.Empty(HitPoints(Run(""), 3));
    }

    [Theory]
    [InlineData("IsREPEAT=true", null, "", "")]
    [InlineData("IsREPEAT=true bIsELITE=true", "Age4", "41 45 42 46 43 47 44 48", "1491 1495 1492 1496 1493 1497 1494 1498")]
    [InlineData("IsREPEAT=true IsLEGENDARY=true", "Age4", "41 45 42 46 43 47 44 48", "1491 1495 1492 1496 1493 1497 1494 1498")]
    [InlineData("IsREPEAT=true IsLEGENDARY=true SetWallsAndTowersToAgeS=true", "AgeS", "53 54 268 57 58 59 302", "53 54 268 1502 1503 1504 302")]
    public void CompletesWallAndTowerTechsWithTheHittitesOwn(string variables, string age, string egyptianTechs, string hittiteTechs)
    {
        RMScript map = Run(variables);
        var expected = new Dictionary<string, string>();
        if (age != null)
        {
            // Player 3 gets the shared ids, and player 4, the Hittite, gets its own, for example
            // 1491 in the place of 41.
            expected["p3setWallsAndTowersTo" + age] = string.Join(" ", egyptianTechs.Split(' ').Select(id => id + ":2"));
            expected["p4setWallsAndTowersTo" + age] = string.Join(" ", hittiteTechs.Split(' ').Select(id => id + ":2"));
        }
        // ToDictionary throws on a repeated trigger name. With age null, no setWallsAndTowers
        // trigger may exist at all.
        Assert.Equal(expected, map.Triggers.Where(t => t.Name.Contains("setWallsAndTowers")).ToDictionary(t => t.Name, Techs));
    }

    [Theory]
    [InlineData("IsREPEAT=true IsLEGENDARY=true", "Nugget_Npc_RaiderChief=1200")]
    [InlineData("IsREPEAT=true", "Nugget_Npc_Hippikon=2500 Nugget_Npc_GuardWolf=800 Nugget_Npc_BanditArcher=800 Nugget_Npc_BadariSlinger=800")]
    public void StrengthensTheGuardians(string variables, string hitpoints)
    {
        RMScript map = Run(variables);
        Assert.Equal(hitpoints, HitPoints(map, 0));
        List<TriggerPart> melee = map.Triggers.SelectMany(t => t.Effects)
            .Where(e => Has(e, "PlayerID", 0) && (int)e["Field"] >= (int)ModifyProtoUnitFields.MeleeDPS1).ToList();
        // Counts every melee or ranged DPS field effect of player 0, which must be four for each
        // proto listed.
        Assert.Equal(4 * hitpoints.Split(' ').Length, melee.Count);
        // The boxed delta must be the float 2.
        Assert.Equal(2f, melee[0]["Delta"]);
    }

    [Fact]
    public void LimitsTheHumanPlayersUnitsAndTechs()
    {
        RMScript map = Run("CoopPlayerID=2");
        Trigger setup = Named(map, "UtilsCH_SetupPlayer_P1_").Single();
        // Fifteen forbids: nine building and villager protos, plus six military ones.
        Assert.Equal(15, setup.Effects.Count(e => e.Name == "Forbid and Disable Unit"));
        Assert.Equal("Roman_Bldg_GuardTower Roman_Bldg_Fortress Roman_WallConnector Roman_WallStraight1 Roman_WallStraight2 Roman_WallStraight5 Roman_WallGate",
            Protos(setup, "Unforbid and Enable Unit"));
        Assert.EndsWith("1206:0 62:2 63:2 64:2 70:2 71:2", Techs(setup));
        Assert.DoesNotContain("1491:0", Techs(setup));

        Trigger age = map.Triggers.Single(t => t.Name == "Force_Age_4_P1");
        // Flags[3] is the conditionType argument, here 4 for ConditionType_Timer.
        Assert.Equal(4, age.Flags[3]);
        Assert.Equal("1:2 2:2 3:2 4:2 1201:2 1202:2 1203:2 1204:2 1205:2 1206:2 101:1 102:1 103:1 104:1 105:1 106:1 107:1 108:1 109:1 110:1 111:1 112:1 113:1 114:1 115:1",
            Techs(age));
        Assert.Equal("Roman_Arc_Slinger Roman_Arc_Bowman Roman_Cav_Horseman Roman_Sie_BatteringRam Roman_Sie_Scorpio Roman_Sie_Onager",
            Protos(age, "Unforbid and Enable Unit"));
        // The coop player's Force_Age_4 trigger must hold only the four ages.
        Assert.Equal("1:2 2:2 3:2 4:2", Techs(map.Triggers.Single(t => t.Name == "Force_Age_4_P2")));
        // The coop player is not Roman, so its set-up must skip the Roman techs.
        Assert.DoesNotContain("1201:0", Techs(Named(map, "UtilsCH_SetupPlayer_P2_").Single()));
    }

    [Fact]
    public void EffectHelpersAddTheirNamedEffects()
    {
        var map = new RMScript();
        map.CreateTrigger("effects", true, true);
        map.TriggerEffect_PlayerDestroyAllUnits(3);
        map.TriggerEffect_PlayerDestroyAllBuildings(3);
        map.TriggerEffect_ModifyUnit();
        map.TriggerEffect_ArmyDeploy(2, 7, "Roman_Cav_Horseman", "10,20", 4, "true");
        // Heading=0 is expected even though the call passes no heading.
        Assert.Equal(new[] { "Player Destroy All Units(Player=3)", "Player Destroy All Buildings(Player=3)", "Modify Unit()",
                "Army Deploy(SrcArmy=(2, 7), ProtoName=Roman_Cav_Horseman, Location=10,20, Count=4, Heading=0, Clear=true)" },
            map.Triggers.Single().Effects.Select(Describe));
    }

    [Theory]
    [InlineData("2,3", "3 4", false)]
    [InlineData("", "3", true)]
    [InlineData("two", "3", true)]
    public void ReadsEnemyTeamIdsWithAFallbackToTeamTwo(string enemyTeams, string weakened, bool fallback)
    {
        // The replacement moves the sample's civ 5 player from team 1 to team 2.
        RMScript map = Run("EnemyTeamID=" + enemyTeams, Sample.Replace("civ=\"5\" team=\"1\"", "civ=\"5\" team=\"2\""));
        Assert.Equal(weakened, string.Join(" ", Named(map, "UtilsCT_DPSPopCheck_").Select(t => t.Effects[0]["PlayerID"]).Distinct()));
        // The log line must match exactly as written, character for character.
        Assert.Equal(fallback, map.Log.Contains("There wasn't a vaild EnemyTeamID"));
    }
}
