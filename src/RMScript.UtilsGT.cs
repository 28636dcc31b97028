using RandomMapBuilder;

public partial class RMScript : RandomMap
{
    // Numbers the triggers that the helpers create, so that each has a name of its own on the map.
    private int _utilsTriggerCount;
    // Each player's civilization, by player id.
    private int[] _playerCivs = new int[0];

    /** Starts the helpers' state afresh for a new map. */
    private void UtilsGT_PreInit()
    {
        _utilsTriggerCount = 0;
        _playerCivs = new int[0];
    }

    /** Reads each player's civilization, once the scenario has given the players. */
    private void UtilsGT_Init()
    {
        _playerCivs = new int[cNumberPlayers];
        for (int i = 0; i < cNumberPlayers; i++)
        {
            _playerCivs[i] = GetPlayerCiv(i);
        }
    }

    /** A numbered trigger with no condition of its own, so it fires once, as the game starts. */
    private void UtilsGT_CreateTrigger(string kind)
    {
        CreateTrigger(kind + "_" + (++_utilsTriggerCount), true, true);
    }

    /** A numbered timer trigger that fires at the seconds given and, where interval is above 0, loops every interval seconds. */
    private void UtilsGT_CreateTimerTrigger(string kind, float seconds, float interval)
    {
        CreateTrigger(kind + "_" + (++_utilsTriggerCount), true, true, interval > 0, (int)TriggerCondition.ConditionType_Timer, false, false);
        AddTriggerCondition("Timer");
        SetTriggerConditionParamFloat("Seconds", seconds);
        if (interval > 0)
        {
            SetTriggerConditionParamFloat("Interval", interval);
        }
    }
}
