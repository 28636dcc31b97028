using RandomMapBuilder;

public partial class RMScript : RandomMap
{
    // Numbers the triggers that the helpers create, so that each has a name of its own on the map.
    private int _utilsTriggerCount;

    /** Starts the helpers' state afresh for a new map. */
    private void UtilsGT_PreInit()
    {
        _utilsTriggerCount = 0;
    }

    /** The helpers ask the game for the players as they need them, so nothing is set up here. */
    private void UtilsGT_Init()
    {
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
