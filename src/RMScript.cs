/*
 * Builds a scenario-based random map and gives typed wrappers for its named trigger effects. Each
 * TriggerEffect_ method adds one effect by its exact name and then sets that effect's named
 * parameters, casting enums to int and passing booleans and positions as strings. Main reads the
 * difficulty flags from map variables, loads the scenario file and places the main and optional
 * co-op players. CommonMapSetup picks the lighting or day-night cycle, sets up each AI enemy team
 * (DPS handlers, market manager and, on repeat runs, fortress, tower, wall and tech boosts), then
 * retunes the guardian units. The effect wrappers are used after a trigger is created, as
 * SetWallsAndTowersToAgeS does.
 */
using System;
using RandomMapBuilder;
using System.Collections.Generic;



    public partial class RMScript : RandomMap
    {

        /**
         * AI Create Defend Plan
         */
        public void TriggerEffect_AICreateDefendPlan(int armyPlayerID, int armyID, string strPlanName, string strPos, float engageRange,
            int evaluationFrequency, float gatherDist) {
            
            // The effect name and every parameter key are matched as exact text, so spelling,
            // spacing and case must stay as written; the parameter calls come after
            // AddTriggerEffect in every wrapper here.
            AddTriggerEffect("AI Create Defend Plan");
            // An army is addressed by its owning player and its army number together, so both
            // values go to one setter.
            SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
            SetTriggerEffectParam("PlanName", strPlanName);
            SetTriggerEffectParam("Area", strPos);
            SetTriggerEffectParamFloat("EngageRange", engageRange);
            SetTriggerEffectParamInt("EvaluationFrequency", evaluationFrequency);
            SetTriggerEffectParamFloat("GatherDistance", gatherDist);
        }
        
        /**
         * Quest Var Echo
         */
        public void TriggerEffect_QuestVarEcho(string strQuestVar) {
            
            // Passes only the quest variable's name, with no value, unlike the Set and Modify
            // wrappers below.
            AddTriggerEffect("Quest Var Echo");
            SetTriggerEffectParam("QVName", strQuestVar);
        }
        
        /**
         * Quest Var Modify
         */
        public void TriggerEffect_QuestVarModify(string strQuestVar, string strOp, int val) {
            
            // The operation travels as free text under "Oper" and is not checked here; the integer
            // value is applied with it.
            AddTriggerEffect("Quest Var Modify");
            SetTriggerEffectParam("QVName", strQuestVar);
            SetTriggerEffectParam("Oper", strOp);
            SetTriggerEffectParamInt("Value", val);
        }
        
        /**
         * Quest Var Set
         */
        public void TriggerEffect_QuestVarSet(string strQuestVar, int val) {
            
            AddTriggerEffect("Quest Var Set");
            SetTriggerEffectParam("QVName", strQuestVar);
            SetTriggerEffectParamInt("Value", val);
        }
        
        /**
         * Quest : Fail Objective
         */
        public void TriggerEffect_QuestObjectiveFail(int questID, string strObjectiveName) {
            
            // The quest is chosen by number and the objective by name; Complete below uses the
            // same two keys.
            AddTriggerEffect("Quest Objective : Fail");
            SetTriggerEffectParamInt("QuestID", questID);
            SetTriggerEffectParam("ObjectiveName", strObjectiveName);
        }
        
        /**
         * Quest : Complete Objective
         */
        public void TriggerEffect_QuestObjectiveComplete(int questID, string strObjectiveName) {
            
            AddTriggerEffect("Quest Objective : Complete");
            SetTriggerEffectParamInt("QuestID", questID);
            SetTriggerEffectParam("ObjectiveName", strObjectiveName);
        }
        
        /**
         * Forbid and Disable Unit
         */
        public void TriggerEffect_ForbidAndDisableUnit(int playerID, string strUnit) {
            
            AddTriggerEffect("Forbid and Disable Unit");
            SetTriggerEffectParamInt("PlayerID", playerID);
            SetTriggerEffectParam("ProtoUnit", strUnit);
        }
        
        /**
         * Modify Unit
         */
        public void TriggerEffect_ModifyUnit() {
            
            // Adds the effect with no parameters set, so whatever it needs must come from the
            // effect's own defaults.
            AddTriggerEffect("Modify Unit");
        }
        
        /// <summary>
        /// Convenience overload that always passes "Absolute" as the relativity, so delta is used
        /// as given rather than as a change.
        /// </summary>
        public void TriggerEffect_ModifyProtounit(int playerID, string strUnit, ModifyProtoUnitFields field, float delta) {
            TriggerEffect_ModifyProtounit(playerID, strUnit, field, delta, "Absolute"); 
        }

        /**
         * Modify Protounit
         * 
         * You probably want to use one of the functions in UtilsCoopTriggers instead of this.
         */
        public void TriggerEffect_ModifyProtounit(int playerID, string strUnit, ModifyProtoUnitFields field, float delta, string strRelativity) {
            
            // UtilsCoopTriggers helpers are the suggested callers; this is the raw form that takes
            // the field, delta and relativity text directly.
            AddTriggerEffect("Modify ProtoUnit");
            SetTriggerEffectParamInt("PlayerID", playerID);
            SetTriggerEffectParam("ProtoUnit", strUnit);
            // The field enum goes over as its integer value, so reordering ModifyProtoUnitFields
            // would change which field is written.
            SetTriggerEffectParamInt("Field", (int)field);
            SetTriggerEffectParamFloat("Delta", delta);
            SetTriggerEffectParam("Relativity", strRelativity);
        }

        /// <summary>
        /// Counterpart of TriggerEffect_ForbidAndDisableUnit, using the same PlayerID and ProtoUnit
        /// keys.
        /// </summary>
        public void TriggerEffect_UnforbidAndEnableUnit(int playerID, string strUnit) 
        {
            
            AddTriggerEffect("Unforbid and Enable Unit");
            SetTriggerEffectParamInt("PlayerID", playerID);
            SetTriggerEffectParam("ProtoUnit", strUnit);
        }
        
        /**
         * Set Player Defeated
         */
        public void TriggerEffect_SetPlayerDefeated(int playerID) {
            
            // This effect and the two destroy effects below key the player as "Player", not
            // "PlayerID" as most others do.
            AddTriggerEffect("Set Player Defeated");
            SetTriggerEffectParamInt("Player", playerID);
        }
        
        /**
         * Player Destroy All Units
         */
        public void TriggerEffect_PlayerDestroyAllUnits(int playerID) {
            
            AddTriggerEffect("Player Destroy All Units");
            SetTriggerEffectParamInt("Player", playerID);
        }
        
        /**
         * Player Destroy All Buildings
         */
        public void TriggerEffect_PlayerDestroyAllBuildings(int playerID) {
            
            AddTriggerEffect("Player Destroy All Buildings");
            SetTriggerEffectParamInt("Player", playerID);
        }
        
        /**
         * Flare Minimap
         */
        public void TriggerEffect_FlareMinimap(int playerID, float duration, string strPos, string strFlashBool) {
            
            // Flash is a boolean passed as text, and the position is a preformatted string, not
            // coordinates.
            AddTriggerEffect("Flare Minimap");
            SetTriggerEffectParamInt("PlayerID", playerID);
            SetTriggerEffectParamFloat("Duration", duration);
            SetTriggerEffectParam("Position", strPos);
            SetTriggerEffectParam("Flash", strFlashBool);
        }
        
        /**
         * Flash UI
         */
        public void TriggerEffect_FlashUI(string strName, int flashLimit, float colorR, float colorG, float colorB) {
            
            AddTriggerEffect("Flash UI");
            SetTriggerEffectParam("Name", strName);
            SetTriggerEffectParamInt("FlashLimit", flashLimit);
            SetTriggerEffectParamFloat("ColorR", colorR);
            SetTriggerEffectParamFloat("ColorG", colorG);
            SetTriggerEffectParamFloat("ColorB", colorB);
        }
        
        /**
         * Counter : Add Timer
         */
        public void TriggerEffect_CounterAddTimer(string strName, int startTime, int endTime, string strMsg, int eventID) {
            
            // The effect name has no spaces around the colon, unlike the quest and revealer
            // effects, and must stay that way to match.
            AddTriggerEffect("Counter:Add Timer");
            SetTriggerEffectParam("Name", strName);
            SetTriggerEffectParamInt("Start", startTime);
            SetTriggerEffectParamInt("Stop", endTime);
            SetTriggerEffectParam("Msg", strMsg);
            SetTriggerEffectParamInt("Event", eventID);
        }
        
        /**
         * Set Lighting
         */
        public void TriggerEffect_SetLighting(string setName, float fadeTime) {
            
            AddTriggerEffect("Set Lighting");
            SetTriggerEffectParam("SetName", setName);
            SetTriggerEffectParamFloat("FadeTime", fadeTime);
        }
        
        /**
         * Army Build Building
         */
        public void TriggerEffect_ArmyBuildBuilding(int armyPlayerID, int armyID, string strUnit, string strPos) {
            
            AddTriggerEffect("Army Build Building");
            // The target point is written under "DstPoint", the same key the Army Move effects
            // use.
            SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
            SetTriggerEffectParam("ProtoUnit", strUnit);
            SetTriggerEffectParam("DstPoint", strPos);
        }
        
        /**
         * Army Flash
         */
        public void TriggerEffect_ArmyFlash(int armyPlayerID, int armyID, float duration) {
            
            AddTriggerEffect("Army Flash");
            SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
            SetTriggerEffectParamFloat("Duration", duration);
        }
        
        /**
         * Army Convert
         */
        public void TriggerEffect_ArmyConvert(int armyPlayerID, int armyID, int playerIDConvert) {
            
            AddTriggerEffect("Army Convert");
            SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
            SetTriggerEffectParamInt("PlayerID", playerIDConvert);
        }
        
        /**
         * Army Move
         */
        public void TriggerEffect_ArmyMove(int armyPlayerID, int armyID, string strDestPos, string strBoolAttackMove) {
            
            // AttackMove is a boolean passed as text; this overload sets no EventID, while the
            // next one adds it.
            AddTriggerEffect("Army Move");
            SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
            SetTriggerEffectParam("DstPoint", strDestPos);
            SetTriggerEffectParam("AttackMove", strBoolAttackMove);
        }
        
        /**
         * Army Move
         */
        public void TriggerEffect_ArmyMove(int armyPlayerID, int armyID, string strDestPos, string strBoolAttackMove, int eventID) {
            
            // Same as the four-argument Army Move, plus an EventID parameter.
            AddTriggerEffect("Army Move");
            SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
            SetTriggerEffectParam("DstPoint", strDestPos);
            SetTriggerEffectParam("AttackMove", strBoolAttackMove);
            SetTriggerEffectParamInt("EventID", eventID);
        }
        
        /**
         * Army Deploy
         */
        public void TriggerEffect_ArmyDeploy(int armyPlayerID, int armyID, string strUnit, string strPos, int count, string strBoolClear) {
            //Default heading to North;
            TriggerEffect_ArmyDeploy(armyPlayerID, armyID, strUnit, strPos, count, 0, strBoolClear);
        }

        /**
         * Army Deploy
         */
        public void TriggerEffect_ArmyDeploy(int armyPlayerID, int armyID, string strUnit, string strPos, int count, int heading, string strBoolClear) {
            
            // The unit type goes under "ProtoName" here, while the build and forbid effects use
            // "ProtoUnit".
            AddTriggerEffect("Army Deploy");
            SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
            SetTriggerEffectParam("ProtoName", strUnit);
            SetTriggerEffectParam("Location", strPos);
            SetTriggerEffectParamInt("Count", count);
            // Heading is an integer; the shorter overload passes 0.
            SetTriggerEffectParamInt("Heading", heading);
            SetTriggerEffectParam("Clear", strBoolClear);
        }
        
        /**
         * Army Set Stance
         */
        public void TriggerEffect_ArmySetStance(int armyPlayerID, int armyID, string stanceStr) {
            
            AddTriggerEffect("Army Set Stance");
            SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
            SetTriggerEffectParam("Stance", stanceStr);
        }
        
        /**
         * Diplomacy
         */
        public void TriggerEffect_Diplomacy(int player1ID, string strStatus, int player2ID) {
            
            // Sets the status both ways between the two players; the One Way form below uses the
            // same keys.
            AddTriggerEffect("Diplomacy");
            SetTriggerEffectParamInt("Player1", player1ID);
            SetTriggerEffectParam("Status", strStatus);
            SetTriggerEffectParamInt("Player2", player2ID);
        }
        
        /**
         * Diplomacy One Way
         */
        public void TriggerEffect_DiplomacyOneWay(int player1ID, string strStatus, int player2ID) {
            
            // Takes the same three keys as Diplomacy, and only the effect name differs.
            AddTriggerEffect("Diplomacy One Way");
            SetTriggerEffectParamInt("Player1", player1ID);
            SetTriggerEffectParam("Status", strStatus);
            SetTriggerEffectParamInt("Player2", player2ID);
        }
        
        /**
         * Grant Resources
         */
        public void TriggerEffect_GrantResources(int playerID, string strResource, int amount) {
            
            AddTriggerEffect("Grant Resources");
            SetTriggerEffectParamInt("PlayerID", playerID);
            SetTriggerEffectParam("ResName", strResource);
            SetTriggerEffectParamInt("Amount", amount);
        }
        
        /**
         * Revealer : Create
         */
        public void TriggerEffect_RevealerCreate(int playerID, string strRevealerName, string strPos, float distLOS, string strBoolBlackmapOnly) {
            
            // Line of sight is a float and BlackmapOnly a boolean as text; the name given here is
            // how TriggerEffect_RevealerSetActiveState finds this revealer later.
            AddTriggerEffect("Revealer : Create");
            SetTriggerEffectParamInt("PlayerID", playerID);
            SetTriggerEffectParam("RevealerName", strRevealerName);
            SetTriggerEffectParam("RevealerLoc", strPos);
            SetTriggerEffectParamFloat("RevealerLOS", distLOS);
            SetTriggerEffectParam("BlackmapOnly", strBoolBlackmapOnly);
        }
        
        /**
         * Revealer : Set Active State
         */
        public void TriggerEffect_RevealerSetActiveState(string strRevealerName, string strBool) {
            
            AddTriggerEffect("Revealer : Set Active State");
            SetTriggerEffectParam("RevealerName", strRevealerName);
            SetTriggerEffectParam("ActiveState", strBool);
        }
        
        /**
         * AI Func
         */
        public void TriggerEffect_AIFunc(int playerID, string strFuncName, int parameter) {
            
            AddTriggerEffect("AI Func");
            SetTriggerEffectParamInt("PlayerID", playerID);
            SetTriggerEffectParam("FnName", strFuncName);
            SetTriggerEffectParamInt("Parameter", parameter);
        }
        
        /**
         * Unit Create Multi
         */
        public void TriggerEffect_UnitCreateMulti(int playerID, string strUnit, string strPos, int count, int heading) {
            
            AddTriggerEffect("Unit Create Multi");
            SetTriggerEffectParamInt("PlayerID", playerID);
            SetTriggerEffectParam("ProtoName", strUnit);
            SetTriggerEffectParam("Location", strPos);
            SetTriggerEffectParamInt("Count", count);
            SetTriggerEffectParamInt("Heading", heading);
        }
        
        /**
         * Unit Create
         */
        public void TriggerEffect_UnitCreate(int playerID, string strUnit, string strPos) {
            
            AddTriggerEffect("Unit Create");
            SetTriggerEffectParamInt("PlayerID", playerID);
            SetTriggerEffectParam("ProtoName", strUnit);
            SetTriggerEffectParam("Location", strPos);
        }
        
        /**
         * Set Tech Status
         */
        public void TriggerEffect_SetTechStatus(int playerID, int techID, int statusToSet) {
            
            AddTriggerEffect("Set Tech Status");
            SetTriggerEffectParamInt("PlayerID", playerID);
            SetTriggerEffectParamInt("TechID", techID);
            SetTriggerEffectParamInt("Status", statusToSet);
        }
        
        /**
         * Fire Event
         */
        public void TriggerEffect_FireEvent(int triggerID) {
            
            AddTriggerEffect("Fire Event");
            SetTriggerEffectParamInt("EventID", triggerID);
        }
        
        /**
         * Render Fog/Black Map
         */
        public void TriggerEffect_RenderFogBlackMap(string boolShowFog, string boolShowBlackMap) {
            
            // The slash is part of the effect's name; both flags are booleans passed as text.
            AddTriggerEffect("Render Fog/Black Map");
            SetTriggerEffectParam("Fog", boolShowFog);
            SetTriggerEffectParam("Black", boolShowBlackMap);
        }
        
        /**
         * Play SoundSet
         */
        public void TriggerEffect_PlaySoundSet(string strSetName) {
            
            AddTriggerEffect("Play SoundSet");
            SetTriggerEffectParam("SetName", strSetName);
        }
        
        /**
         * Attach Effect
         */
        public void TriggerEffect_AttachEffect(int unitID, string filename) {
            
            AddTriggerEffect("Attach Effect");
            // The source object is set through the unit-specific setter from a unit ID, not from a
            // name.
            SetTriggerEffectParamUnit("SrcObject", unitID);
            SetTriggerEffectParam("Filename", filename);
        }
        
        /// <summary>
        /// Applies map-wide difficulty setup: lighting first, then each enemy team from
        /// EnemyTeamID, then the guardian stats chosen by bIsLegendary.
        /// </summary>
        void CommonMapSetup(bool bIsRepeat, bool bIsElite, bool bIsLegendary)
        {

            // When UseDayNigthCycle is missing it reads as false, so the static lighting path is
            // the default.
            if (VariableGet("UseDayNigthCycle", false)) {
                SetDayNigthCycle(bIsRepeat);
            } else {
                SetMapLighting(bIsRepeat);
            }

            // Expected as a comma-separated list of one-based team numbers; a missing variable
            // reads as empty and ends up on the fallback.
            string enemyTeams = VariableGet("EnemyTeamID", string.Empty);
            // Any exception inside this block falls back to team 1. That includes a bad number in
            // the list or a failure inside SetupAiEnemy. Teams already set up before the failure
            // stay set up, so the fallback can run after some real teams, but never sets up team 1
            // a second time.
            bool bFallbackTeamSetUp = false;
            try {
                if (!string.IsNullOrEmpty(enemyTeams)) {
                    string[] enemyTeamIds = enemyTeams.Split(',');
                    if (enemyTeamIds.Length > 0) {
                        for (int i=0; i<enemyTeamIds.Length; i++) {
                            // Example: "2,3" gives teams 1 and 2. An empty item, as in "2,,3", or
                            // a non-number throws and sends control to the catch.
                            int enemyTeamId = Convert.ToInt32(enemyTeamIds[i]) - 1; //subtract 1 because it is one off
                            
                            // The flag is set before SetupAiEnemy runs, so a team 1 whose own
                            // setup throws still counts as done for the fallback.
                            bFallbackTeamSetUp |= enemyTeamId == 1;
                            SetupAiEnemy(bIsRepeat, bIsElite, bIsLegendary, enemyTeamId);
                        }
                    } else {
                        throw new Exception("Invalid EnemyTeamID");
                    }
                }
                else {
                    throw new Exception("Invalid EnemyTeamID");
                }
            } catch (Exception) {
                // Logged whenever any exception reaches here, including one thrown by
                // SetupAiEnemy, not only a bad variable.
                Info("There wasn't a vaild EnemyTeamID");
                if (!bFallbackTeamSetUp)
                {
                    SetupAiEnemy(bIsRepeat, bIsElite, bIsLegendary, 1);
                }
            }
            
            // Runs after the try/catch on every path, so the guardian changes never depend on how
            // the team list parsed.
            ModifyGuardians(bIsLegendary);
        }

        /// <summary>
        /// Order for one team: DPS handlers, then the market manager, then the repeat-only boosts.
        /// </summary>
        void SetupAiEnemy(bool bIsRepeat, bool bIsElite, bool bIsLegendary, int teamId) {
            AddDPSHandlers(bIsRepeat, bIsElite, bIsLegendary, teamId);

            AddMarketManager(bIsRepeat, bIsLegendary, teamId);

            // Only repeat runs get the fortress, tower, wall and tech boosts; elite and legendary
            // flags alone do not call this.
            if (bIsRepeat)
            {
                AddSpecialEnemyBoosts(bIsElite, bIsLegendary, teamId);
            }
        }
        
        /// <summary>
        /// Every change here is for player 0; legendary retunes only the raider chief, while the
        /// other branch retunes four other units.
        /// </summary>
        private void ModifyGuardians(bool bIsLegendary) {
            if (bIsLegendary) {
		        // Health and melee DPS are always changed as a pair for the same unit name.
		        UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_RaiderChief", 1200.0f, 0.0f);
		        UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_RaiderChief", 2.0f, 1.0f, 1.0f, 1.0f);
            } else {
		        // Hippikon gets 2500 health against 800 for the other three units, and all four
		        // get the same DPS arguments.
		        UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_Hippikon", 2500.0f, 0.0f);
		        UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_Hippikon", 2.0f, 2.0f, 2.0f, 1.0f);
		        UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_GuardWolf", 800.0f, 0.0f);
		        UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_GuardWolf", 2.0f, 2.0f, 2.0f, 1.0f);
		        UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_BanditArcher", 800.0f, 0.0f);
		        UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_BanditArcher", 2.0f, 2.0f, 2.0f, 1.0f);
		        UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_BadariSlinger", 800.0f, 0.0f);
		        UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_BadariSlinger", 2.0f, 2.0f, 2.0f, 1.0f);
            }
        }
        
        /**
         * SetMapLighting
         */
        private void SetMapLighting(bool bIsRepeat)
		{
            // A non-empty "lighting" variable always wins, even on repeat runs.
            string lightSet = VariableGet("lighting", "");
			
			// With no lighting variable and no repeat, nothing is set here and the scenario's own
			// lighting is left alone.
			if (string.IsNullOrEmpty(lightSet)) {
                if (bIsRepeat) {
                    // The default case catches any value outside 1 to 4 and sets "INVALID", which
                    // is logged and passed on unchanged.
                    int randomLightingNum = RandInt(1, 4);
                    switch(randomLightingNum)
                    {
                        case 1:
                            // The region match ignores case, so "minoan crete" also picks
                            // MinoanMorning.
                            lightSet = (string.Compare(region, "Minoan Crete", StringComparison.OrdinalIgnoreCase) == 0) ? "MinoanMorning" : "Morning";
                            break;
                        case 2:
                            lightSet = "Noon";
                            break;
                        case 3:
                            lightSet = "Afternoon";
                            break;
                        case 4:
                            lightSet = "Evening";
                            break;
                        default:
                            lightSet = "INVALID";
                            break;
                    }
					
					Info("SetMapLighting: Random: LightSet:[" + lightSet + "]");
                    SetLightingSet(lightSet);
                }
			}
			else
			{
				// The configured set name is passed through as it is, with no check against the
				// four random choices.
				Info("SetMapLighting: NonRandom: LightSet:[" + lightSet + "]");
                SetLightingSet(lightSet);
			}
		}
        
        /// <summary>
        /// Used instead of SetMapLighting when UseDayNigthCycle is true.
        /// </summary>
        private void SetDayNigthCycle(bool bIsRepeat) {
            // Non-repeat runs always start at time of day 1; repeat runs draw a start from
            // RandInt(1, 4).
            int startingTod = bIsRepeat ? RandInt(1, 4) : 1;
            Info("SetDayNigthCycle: StartingTod:[" + startingTod + "]");
            UtilsCT_StartDayNightCycle(startingTod, 120, 230, 350);
        }
        
        /// <summary>
        /// The three branches differ only in the fifth argument: 800 for legendary, 500 for repeat
        /// and 350 otherwise.
        /// </summary>
        private void AddMarketManager(bool bIsRepeat, bool bIsLegendary, int nTeam)
        {
            // Legendary is checked first, so a run flagged both legendary and repeat gets 800.
            if (bIsLegendary)
            {
                UtilsEC_AddMarketManager(nTeam, 1500, 1000, -1000, 800, 20.0f);
            }
            else if (bIsRepeat)
            {
                UtilsEC_AddMarketManager(nTeam, 1500, 1000, -1000, 500, 20.0f);
            }
            else
            {
                UtilsEC_AddMarketManager(nTeam, 1500, 1000, -1000, 350, 20.0f);
            }
        }
        
        /**
         * SetEnemyDPSHandlers
         */
        private void AddDPSHandlers(bool bIsRepeat, bool bIsElite, bool bIsLegendary, int nTeam)
        {
            // Starts at slot 1, so player 0 is never handled here even if it sits on the team.
            for (int i = 1; i < cNumberPlayers; i++)
            {
                if (GetPlayerTeam(i) == nTeam)
                {
                    // Only computer players on the team get handlers; humans on an enemy team are
                    // skipped.
                    if (!IsPlayerHuman(i))
                    {
                        Info("SetEnemyDPSHandlers: player:[" + i + "] team: ["+nTeam+"]");
                        
                        // Both unit lists are fetched once per AI player and reused for every
                        // human below.
                        List<string> militaryMelee = UtilsCH_GetMilitaryByAttackType(i, UnitAttackInfo.Melee);
                        List<string> militaryRanged = UtilsCH_GetMilitaryByAttackType(i, UnitAttackInfo.Ranged);
                        
                        // This loop starts at 0, unlike the outer one, so a human in slot 0 would
                        // also get handlers. The base cut is made once, with the first human.
                        bool bBaseCutDone = false;
                        for (int j = 0; j < cNumberPlayers; j++) {
                            if (IsPlayerHuman(j)) {

                                // Branch order is legendary, then repeat, then the rest; bIsElite
                                // only changes the repeat branch.
                                if (bIsLegendary)
                                {
                                    if (!bBaseCutDone)
                                    {
                                        UtilsCT_ModifyUnitDPS(i, militaryMelee, -0.2f, -0.2f, -0.2f, -0.2f, true);
                                        UtilsCT_ModifyUnitDPS(i, militaryRanged, -0.2f, -0.2f, -0.2f, -0.2f, false);
                                    }
                                    
                                    // Seven melee thresholds from 30 to 180, with 0.10 up to 50
                                    // and 0.20 from 80; the ranged block repeats them with the
                                    // flag false.
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryMelee, i, j, 30, true);
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryMelee, i, j, 40, true);
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryMelee, i, j, 50, true);
                                    UtilsCT_SetDPSPopCheckToggle(0.20f, militaryMelee, i, j, 80, true);
                                    UtilsCT_SetDPSPopCheckToggle(0.20f, militaryMelee, i, j, 120, true);
                                    UtilsCT_SetDPSPopCheckToggle(0.20f, militaryMelee, i, j, 160, true);
                                    UtilsCT_SetDPSPopCheckToggle(0.20f, militaryMelee, i, j, 180, true);
                                    
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryRanged, i, j, 30, false);
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryRanged, i, j, 40, false);
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryRanged, i, j, 50, false);
                                    UtilsCT_SetDPSPopCheckToggle(0.20f, militaryRanged, i, j, 80, false);
                                    UtilsCT_SetDPSPopCheckToggle(0.20f, militaryRanged, i, j, 120, false);
                                    UtilsCT_SetDPSPopCheckToggle(0.20f, militaryRanged, i, j, 160, false);
                                    UtilsCT_SetDPSPopCheckToggle(0.20f, militaryRanged, i, j, 180, false);
                                }
                                else if (bIsRepeat)
                                {
                                    // Starts at the non-elite value and is overwritten only when
                                    // bIsElite is set.
                                    float dpsHit = -0.2f;
                                    if (bIsElite)
                                    {
                                        dpsHit = -0.5f;
                                    }
                                    
                                    if (!bBaseCutDone)
                                    {
                                        UtilsCT_ModifyUnitDPS(i, militaryMelee, dpsHit, dpsHit, dpsHit, dpsHit, true);
                                        UtilsCT_ModifyUnitDPS(i, militaryRanged, dpsHit, dpsHit, dpsHit, dpsHit, false);
                                    }
                                    
                                    // Thresholds 30, 40 and 50 use 0.10, 0.05 and 0.05; the second
                                    // group at 80, 120 and 160 uses 0.10 each.
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryMelee, i, j, 30, true);
                                    UtilsCT_SetDPSPopCheckToggle(0.05f, militaryMelee, i, j, 40, true);
                                    UtilsCT_SetDPSPopCheckToggle(0.05f, militaryMelee, i, j, 50, true);
                                    
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryRanged, i, j, 30, false);
                                    UtilsCT_SetDPSPopCheckToggle(0.05f, militaryRanged, i, j, 40, false);
                                    UtilsCT_SetDPSPopCheckToggle(0.05f, militaryRanged, i, j, 50, false);
                                    
                                    // The true or false last argument pairs with the melee and
                                    // ranged lists the same way in every call here.
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryMelee, i, j, 80, true);
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryMelee, i, j, 120, true);
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryMelee, i, j, 160, true);
                                    
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryRanged, i, j, 80, false);
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryRanged, i, j, 120, false);
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryRanged, i, j, 160, false);
                                }
                                else //easy
                                {
                                    // The base cut here, -0.3, is deeper than the legendary and
                                    // non-elite repeat cut of -0.2.
                                    if (!bBaseCutDone)
                                    {
                                        UtilsCT_ModifyUnitDPS(i, militaryMelee, -0.3f, -0.3f, -0.3f, -0.3f, true);
                                        UtilsCT_ModifyUnitDPS(i, militaryRanged, -0.3f, -0.3f, -0.3f, -0.3f, false);
                                    }
                                    
                                    // Thresholds start later here, at 40 through 70, and there are
                                    // four per attack type.
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryMelee, i, j, 40, true);
                                    UtilsCT_SetDPSPopCheckToggle(0.05f, militaryMelee, i, j, 50, true);
                                    UtilsCT_SetDPSPopCheckToggle(0.05f, militaryMelee, i, j, 60, true);
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryMelee, i, j, 70, true);
                                    
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryRanged, i, j, 40, false);
                                    UtilsCT_SetDPSPopCheckToggle(0.05f, militaryRanged, i, j, 50, false);
                                    UtilsCT_SetDPSPopCheckToggle(0.05f, militaryRanged, i, j, 60, false);
                                    UtilsCT_SetDPSPopCheckToggle(0.10f, militaryRanged, i, j, 70, false);
                                }
                                // Set after any human's branch, so with two humans the base cut
                                // runs once while the toggles are added once per human.
                                bBaseCutDone = true;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Defaults upgradeTech to true, which is how SetupAiEnemy calls it.
        /// </summary>
        private void AddSpecialEnemyBoosts(bool bIsElite, bool bIsLegendary, int nTeam) {
            AddSpecialEnemyBoosts(bIsElite, bIsLegendary, nTeam, true);
        }

        /// <summary>
        /// Like AddDPSHandlers, this only touches computer players from slot 1 up who are on nTeam.
        /// </summary>
        private void AddSpecialEnemyBoosts(bool bIsElite, bool bIsLegendary, int nTeam, bool upgradeTech) {

            for (int i = 1; i < cNumberPlayers; i++)
            {
                if (GetPlayerTeam(i) == nTeam)
                {
                    if (!IsPlayerHuman(i))
                    {
                        //always give the fortress +15k HP
                        UtilsCT_ModifyUnitHealth(i, UtilsCH_GetFortress(i), 15000f, 0f);
                        
                        // The legendary fortress change only adds ranged DPS; its health bonus
                        // above applies at every difficulty that reaches here.
                        if (bIsLegendary)
                        {
                            UtilsCT_ModifyUnitRangedDPS(i, UtilsCH_GetFortress(i), 0.0f, 0.5f, 0.5f, 0.5f);
                        }
    
                        // The guard tower gets 5000 more health and the same ranged DPS arguments
                        // as the fortress, only on legendary.
                        if (bIsLegendary)
                        {
                            UtilsCT_ModifyUnitHealth(i, UtilsCH_GetGuardtower(i), 5000.0f, 0.0f);
                            UtilsCT_ModifyUnitRangedDPS(i, UtilsCH_GetGuardtower(i), 0.0f, 0.5f, 0.5f, 0.5f);
                        }
    
                        // SetWallsAndTowersToAgeS takes priority: when that variable is true, the
                        // elite or legendary age-4 walls are skipped.
                        if (VariableGet("SetWallsAndTowersToAgeS", false))
                        {
                            SetWallsAndTowersToAgeS(i);
                        }
                        else if (bIsElite || bIsLegendary)
                        {
                            // The player number is in the trigger name, so each AI player gets a
                            // separate trigger, and the tech effects below are added after it is
                            // created.
                            CreateTrigger("p" + i + "setWallsAndTowersToAge4", true, true); //all conditions
    
                            //Set all the Wall techs to 4 too
                            for (int j = 1; j <= 4; j++) 
                            {
                                // Ages 1 to 4 each mark one wall tech and one tower tech
                                // completed, so eight effects per player.
                                TriggerEffect_SetTechStatus(i, UtilsCH_GetMiscTechByTypeAndAge(i, MiscTechType.TechWAL, j), (int)TechTriggerState.TechTriggerState_Completed);
                                TriggerEffect_SetTechStatus(i, UtilsCH_GetMiscTechByTypeAndAge(i, MiscTechType.TechTOW, j), (int)TechTriggerState.TechTriggerState_Completed);
                            }
                        }
                        
                        // Only the four-argument overload can turn this off; the three-argument
                        // one always upgrades.
                        if (upgradeTech) {
                            // Default times are 480, 900, 1200 and 1800 for levels 1 to 4.
                            float ageTimes = 8.0f * 60f;
                            float middleAgeTimes = 15.0f * 60f;
                            float lateAgeTimes = 20.0f * 60f;
                            float goldenAgeTimes = 30.0f * 60f;
                            
                            
                            // Legendary halves each time, giving 240, 450, 600 and 900.
                            if (bIsLegendary) {
                                ageTimes = 4.0f * 60f;
                                middleAgeTimes = 7.5f * 60f;
                                lateAgeTimes = 10.0f * 60f;
                                goldenAgeTimes = 15.0f * 60f;
                            }
    
                            // One set per age level, 1 to 4, each paired below with its own time.
                            TechLevelSet basicLevelTech = new TechLevelSet(1);
                            TechLevelSet middleLevelTech = new TechLevelSet(2);
                            TechLevelSet lateLevelTech = new TechLevelSet(3);
                            TechLevelSet goldenLevelTech = new TechLevelSet(4);
    
                            // All four upgrades are scheduled at once, each with its own time,
                            // rather than one after another.
                            UtilsCH_UpgradeTech(i, basicLevelTech, ageTimes, true);
                            UtilsCH_UpgradeTech(i, middleLevelTech, middleAgeTimes, true);
                            UtilsCH_UpgradeTech(i, lateLevelTech, lateAgeTimes, true);
                            UtilsCH_UpgradeTech(i, goldenLevelTech, goldenAgeTimes, true);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Opens its own trigger for the player, then adds the tech effects to it.
        /// </summary>
        private void SetWallsAndTowersToAgeS(int playerId) {
            
            // Trigger names hold the player number, so several AI players do not collide.
            CreateTrigger("p"+playerId+"setWallsAndTowersToAgeS", true, true); //all conditions

            //all civilizations have this techs
            TriggerEffect_SetTechStatus(playerId, 53, (int)TechTriggerState.TechTriggerState_Completed);//TechWALcivS
            TriggerEffect_SetTechStatus(playerId, 54, (int)TechTriggerState.TechTriggerState_Completed); //TechTOWcivS
            TriggerEffect_SetTechStatus(playerId, 268, (int)TechTriggerState.TechTriggerState_Completed); //TechStoneDropSiegePavisesFromWorkshop
        
            // Hittite players get a separate set of wall, tower and pavise techs; both branches
            // also complete tech 302.
            if (UtilsCH_IsCivMatching(playerId, (int)SelmevoUtilsCH.SelmevoCivList.SelmevoCivList_Hittite)) {
                TriggerEffect_SetTechStatus(playerId, 1502, (int)TechTriggerState.TechTriggerState_Completed);//TechWALcivSECiv5
                TriggerEffect_SetTechStatus(playerId, 1503, (int)TechTriggerState.TechTriggerState_Completed);//TechTOWcivSECiv5
                TriggerEffect_SetTechStatus(playerId, 1504, (int)TechTriggerState.TechTriggerState_Completed);//TechPavocivSECiv5;
                TriggerEffect_SetTechStatus(playerId, 302, (int)TechTriggerState.TechTriggerState_Completed); //TechStoneDropSiegePavisesFromWorkshop
            }
            else {
                // Every civilization that is not Hittite takes this branch.
                TriggerEffect_SetTechStatus(playerId, 57, (int)TechTriggerState.TechTriggerState_Completed); //TechWALcivSE
                TriggerEffect_SetTechStatus(playerId, 58, (int)TechTriggerState.TechTriggerState_Completed); //TechTOWcivSE
                TriggerEffect_SetTechStatus(playerId, 59, (int)TechTriggerState.TechTriggerState_Completed); //TechPavocivSE
                TriggerEffect_SetTechStatus(playerId, 302, (int)TechTriggerState.TechTriggerState_Completed); //TechStoneDropSiegePavisesFromWorkshop
            }
        }
        
        /// <summary>
        /// Marks the age techs complete for a player up to the given age, and can also upgrade that
        /// age's tech set at time 0.
        /// </summary>
        private void ForcePlayerAgeUp(int playerId, int age, bool upgradeTech) {
            if (upgradeTech) {
                // This call passes three arguments, while AddSpecialEnemyBoosts passes a fourth,
                // true.
                UtilsCH_UpgradeTech(playerId, new TechLevelSet(age), 0.0f);
            }

            // Ages below 1 stop here after any tech upgrade, so no trigger is created.
            if (age < 1) return;
            
            // The trigger name holds both the age and the player, so each pair gets its own
            // trigger; it is created with a timer condition type.
            CreateTrigger("UtilsSelmevo_Force_Age_" + age + "_P" + playerId, true, true, false, (int)TriggerCondition.ConditionType_Timer, false, false);
            // Starts at 2, so age 1 creates the trigger but adds no effects. Example: age 3 on a
            // civilization that is neither Egyptian nor Hittite completes the age techs for 2 and
            // 3.
            for (int i = 2; i <= age; i++) {

                //since these civs trigger the second age early, they should be handled by the ageX_discovered condition.
                if (UtilsCH_IsCivMatching(playerId, (int)SelmevoUtilsCH.SelmevoCivList.SelmevoCivList_Egyptian)
                    || (age == 2 && UtilsCH_IsCivMatching(playerId, (int)SelmevoUtilsCH.SelmevoCivList.SelmevoCivList_Hittite))) {

                    break;
                }
                
                // The age tech is looked up per player, since it can differ by civilization.
                TriggerEffect_SetTechStatus(playerId, UtilsCH_GetAgeTechID(playerId, i), (int)TechTriggerState.TechTriggerState_Completed);
            }
        }

        /// <summary>
        /// Setup order matters: flags and scenario file first, then terrain and scenario, then
        /// placement objects, then players.
        /// </summary>
        public override void Main()
        {
            // Runs before any variable is read and before UtilsGT_Init below.
            UtilsGT_PreInit();
            
            SetStatusText("", 0.01f);
            
            // Missing variables read as false, so a run with none of these set takes the easiest
            // branches in the setup methods.
            _bIsRepeat = VariableGet("IsREPEAT", false);
            _bIsElite = VariableGet("bIsELITE", false);
            _bIsLegendary = VariableGet("IsLEGENDARY", false);
            
            string scenarioFile = VariableGet("scenarioFile", "");
            // Without a scenario file nothing else is built; the status text reports the failure
            // and Main returns.
            if (string.IsNullOrEmpty(scenarioFile)) {
                SetStatusText("Failed to load. Invalid scenarioFile.", 1.0f);
                return;
            }


            // Called only after the scenario file check passes.
            PreInitSetup();
            
            //---Load Terrain---//
            GetTerrain("Greek Inland");
            
            //load the scenario XML
            InitializeFromScenario(scenarioFile);
            // Called right after the scenario is loaded, before any objects are placed.
            SetSkipBeautify(true);
            
            // The two classes are what the two distance constraints below measure against.
            Class questTargets = new Class("questTargets");
            Class nuggets = new Class("nuggets");
            
            // Keeps 30 units from the quest target class and 5 from the nugget class.
            new ClassDistanceConstraint("quest target constraint", questTargets, 30.0f);
            new ClassDistanceConstraint("avoidNuggets", nuggets, 5.0f);

            //place objects that will be targets of the quests
            PlaceExternalObjects(questTargets,0);
            // Runs after the quest targets are placed and before the player IDs are read.
            UtilsGT_Init();
            _mainPlayerId = VariableGet("MainPlayerID", -1);
            // -1 is the missing-value default, so an unset MainPlayerID falls back to player 1.
            if (_mainPlayerId == -1) {
                Info("No MainPlayerID specified, defaulting to 1");
                _mainPlayerId = 1;
            }

            _coopPlayerId = VariableGet("CoopPlayerID", -1);
            // Co-op needs both a CoopPlayerID and a human in that slot; a computer player there is
            // ignored.
            _isMapCoop = (_coopPlayerId != -1 && IsPlayerHuman(_coopPlayerId));
            
            // Positions are map fractions on X and Z, so 0.81 and 0.6 put the main player at 81%
            // and 60% of those axes.
            PlacePlayer(_mainPlayerId, 0.81f, 0.6f);
            
            // The co-op player is placed only after the main player.
            if (_isMapCoop) {
                PlacePlayer(_coopPlayerId, 0.23f, 0.86f); //vanilla coop player start-location
            }
            
            if(_isMapCoop)
            {
                // Add free villagers for the coop player
                ObjectDef coopVills = new ObjectDef("starting villagers2");
                // The villager type is looked up for the co-op player's civilization; AddItem is
                // given 20 and 5.0.
                coopVills.AddItem(UtilsCH_GetVillager(_coopPlayerId), 20, 5.0f);
                // Minimum and maximum distance of 0 keep placement at the co-op player's start
                // location read just below.
                coopVills.SetMinDistance(0);
                coopVills.SetMaxDistance(0);
                coopVills.PlaceAtLoc(_coopPlayerId, PlayerLocXFraction(_coopPlayerId), PlayerLocZFraction(_coopPlayerId), 1);
            }
            
            SetStatusText("Done.", 1.0f);

                
            // Runs after both players and the co-op villagers are placed, and the status is set to
            // "Done." again after it.
            PostInitSetup();
            SetStatusText("Done.", 1.0f);
        }
        
        private void PreInitSetup()
		{
		
		}

        
    }
