/*
 * Sets up the human side of the map after the shared set-up. PostInitSetup logs the settings it
 * was given, passes the three difficulty flags to CommonMapSetup, then runs SetupHumanPlayer for
 * the main player and, on a coop map, for the coop player. SetupHumanPlayer opens the player's
 * set-up trigger through UtilsCH_ForbidAllUnits, forbids every proto, makes every tech the player
 * may see unobtainable, then re-allows walls, towers and a few techs. It then opens a Force_Age_4
 * trigger that receives the four age techs and the player's own extras. Each effect joins
 * whichever trigger was created last, so the order of calls decides which trigger holds it.
 */
using RandomMapBuilder;

public partial class RMScript : RandomMap
{
	/// <summary>
	/// Difficulty flags and the coop switch; PostInitSetup only reads them, so they must be filled
	/// before it runs.
	/// </summary>
	private bool _bIsRepeat, _bIsElite, _bIsLegendary, _isMapCoop;
	/// <summary>
	/// SetupHumanPlayer compares its argument with both slots to pick the extras, and it tests
	/// _mainPlayerId first, so an id equal to both gets the main player's extras.
	/// </summary>
	private int _mainPlayerId, _coopPlayerId;

	//=========================================================================================================
	// MAIN SETUP
	//=========================================================================================================
	private void PostInitSetup()
	{
		//----------------------------------------------------------------------------
		// PARAMETERS
		//----------------------------------------------------------------------------
		if (_isMapCoop)
		{
			Info("MAP SETTINGS: bIsREPEAT:[" + _bIsRepeat + "], bIsELITE:[" + _bIsElite + "], bIsLEGENDARY:[" + _bIsLegendary + "], region:[" + region + "], MainPlayerID:[" + _mainPlayerId + "], CoopPlayerID:[" + _coopPlayerId + "]");
		}
		else
		{
			// The single-player line is the coop line without the CoopPlayerID field.
			Info("MAP SETTINGS: bIsREPEAT:[" + _bIsRepeat + "], bIsELITE:[" + _bIsElite + "], bIsLEGENDARY:[" + _bIsLegendary + "], region:[" + region + "], MainPlayerID:[" + _mainPlayerId + "]");
		}

		CommonMapSetup(_bIsRepeat, _bIsElite, _bIsLegendary);

		SetupHumanPlayer(_mainPlayerId);

		// When _isMapCoop is false the coop slot gets no set-up here, so no trigger is created for
		// it.
		if (_isMapCoop)
		{
			SetupHumanPlayer(_coopPlayerId);
		}
	}

	private void SetupHumanPlayer(int playerId)
	{
		//----------------------------------------------------------------------------
		// FORBID UNIT TYPES/TECHS
		//----------------------------------------------------------------------------		
		UtilsCH_ForbidAllUnits(playerId);
		// Runs after ForbidAllUnits opened the set-up trigger, so its Unobtainable statuses land
		// there and every status set below follows them. For a Roman player this marks all shared
		// and Roman techs 0 but leaves out the Egyptian and Hittite ones, such as 1491 to 1498.
		UtilsCH_DisableAllCivTech(playerId);
		// Building Upgrades and Armor
		UtilsCH_EnableUnitTypeBySuffix(playerId, "Bldg_GuardTower");
		// These re-enable only protos that were forbidden just above. With a Roman player the
		// set-up trigger gets Roman_Bldg_GuardTower through Roman_WallGate, seven enables in this
		// order.
		UtilsCH_EnableUnitTypeBySuffix(playerId, "Bldg_Fortress");
		UtilsCH_EnableUnitTypeBySuffix(playerId, "WallConnector");
		UtilsCH_EnableUnitTypeBySuffix(playerId, "WallStraight1");
		UtilsCH_EnableUnitTypeBySuffix(playerId, "WallStraight2");
		UtilsCH_EnableUnitTypeBySuffix(playerId, "WallStraight5");
		UtilsCH_EnableUnitTypeBySuffix(playerId, "WallGate");
		// These techs were made Unobtainable a few lines up and are completed later in the same
		// trigger, so the set-up trigger ends with 62:2 63:2 64:2 70:2 71:2.
		TriggerEffect_SetTechStatus(playerId,TechTreeId["TechTower2"], (int)TechTriggerState.TechTriggerState_Completed);
		TriggerEffect_SetTechStatus(playerId,TechTreeId["TechArmorWall1"], (int)TechTriggerState.TechTriggerState_Completed);
		TriggerEffect_SetTechStatus(playerId,TechTreeId["TechArmorWall2"], (int)TechTriggerState.TechTriggerState_Completed);
		TriggerEffect_SetTechStatus(playerId,TechTreeId["TechMarketTribute1"], (int)TechTriggerState.TechTriggerState_Completed);
		TriggerEffect_SetTechStatus(playerId,TechTreeId["TechMarketTribute2"], (int)TechTriggerState.TechTriggerState_Completed);
		// Effect
		CreateTrigger("Force_Age_4_P" + playerId, true, true, false, (int)TriggerCondition.ConditionType_Timer, false, false);

		//----------------------------------------------------------------------------
		// BRING IN ALL AGES
		//----------------------------------------------------------------------------
		TriggerEffect_SetTechStatus(playerId,UtilsCH_GetAgeTechID(playerId, 1), (int)TechTriggerState.TechTriggerState_Completed);
		// From the CreateTrigger above on, effects go to the player's Force_Age_4 trigger and not
		// to the set-up trigger. Its seven-argument form records condition type 4, the timer, and
		// no condition is added here. The four ages come from TechAge1 to TechAge4, ids 1 to 4.
		TriggerEffect_SetTechStatus(playerId,UtilsCH_GetAgeTechID(playerId, 2), (int)TechTriggerState.TechTriggerState_Completed);
		TriggerEffect_SetTechStatus(playerId,UtilsCH_GetAgeTechID(playerId, 3), (int)TechTriggerState.TechTriggerState_Completed);
		TriggerEffect_SetTechStatus(playerId,UtilsCH_GetAgeTechID(playerId, 4), (int)TechTriggerState.TechTriggerState_Completed);

		//----------------------------------------------------------------------------
		// FORCE PLAYERS
		//----------------------------------------------------------------------------
		if (playerId == _mainPlayerId)
		{
			// Only the main player gets these, on the Force_Age_4 trigger after the ages. The six
			// Roman upgrades, 1201 to 1206, were set to 0 in the set-up trigger and are completed
			// here.
			TriggerEffect_SetTechStatus(playerId,TechTreeId["RomanTechSlinger_Upgrade1"], (int)TechTriggerState.TechTriggerState_Completed);
			TriggerEffect_SetTechStatus(playerId,TechTreeId["RomanTechBowman_Upgrade1"], (int)TechTriggerState.TechTriggerState_Completed);
			TriggerEffect_SetTechStatus(playerId,TechTreeId["RomanTechHorseman_Upgrade1"], (int)TechTriggerState.TechTriggerState_Completed);
			TriggerEffect_SetTechStatus(playerId,TechTreeId["RomanTechBatteringRam_Upgrade1"], (int)TechTriggerState.TechTriggerState_Completed);
			TriggerEffect_SetTechStatus(playerId,TechTreeId["RomanTechScorpio_Upgrade1"], (int)TechTriggerState.TechTriggerState_Completed);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["RomanTechOnager_Upgrade1"], (int)TechTriggerState.TechTriggerState_Completed);
			// Status 1 has no name in TechTriggerState, which names only 0 and 2. The fifteen
			// techs 101 to 115 get it after the completed upgrades.
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechMeleeArmor1"], 1);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechMeleeArmor2"], 1);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechMeleeArmor3"], 1);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechPierceArmor1"], 1);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechPierceArmor2"], 1);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechPierceArmor3"], 1);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechMeleeAttack1"], 1);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechMeleeAttack2"], 1);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechMeleeAttack3"], 1);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechPierceAttack1"], 1);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechPierceAttack2"], 1);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechPierceAttack3"], 1);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechSlingerAttack1"], 1);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechSlingerAttack2"], 1);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechSlingerAttack3"], 1);
			// Re-enables the six military protos that ForbidAllUnits forbade; these enables join
			// the Force_Age_4 trigger, not the set-up trigger.
			UtilsCH_EnableUnitTypeBySuffix(playerId, "Arc_Slinger");
			UtilsCH_EnableUnitTypeBySuffix(playerId, "Arc_Bowman");
			UtilsCH_EnableUnitTypeBySuffix(playerId, "Cav_Horseman");
			UtilsCH_EnableUnitTypeBySuffix(playerId, "Sie_BatteringRam");
			UtilsCH_EnableUnitTypeBySuffix(playerId, "Sie_Scorpio");
			UtilsCH_EnableUnitTypeBySuffix(playerId, "Sie_Onager");
		}
		else if (playerId == _coopPlayerId)
		{
			// The coop player gets only this on top of the ages. The tests expect it as the last
			// enable effect of Force_Age_4_P2, for example Egyptian_Bldg_StoreHouse.
			UtilsCH_EnableUnitTypeBySuffix(playerId, "Bldg_StoreHouse");
		}
	}
}
