// A stand-in for the game's random map builder, not the game. It keeps what a map script asks
// for (variables, players, placements, triggers, log and status lines) so that the script runs
// without the game; it renders, places and runs nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace RandomMapBuilder
{
    public record Player(int Id, int Civ, int Team, bool Human);

    public record Placement(string Proto, int Player, float X, float Z, int Count, string Group);

    /** A trigger effect or condition: its name and its parameters in the order they were set. */
    public class TriggerPart
    {
        public string Name { get; }
        public List<KeyValuePair<string, object>> Params { get; } = new List<KeyValuePair<string, object>>();
        public TriggerPart(string name) { Name = name; }
        public object this[string param] => Params.First(p => p.Key == param).Value;
    }

    public class Trigger
    {
        public string Name { get; }
        public object[] Flags { get; }
        public List<TriggerPart> Conditions { get; } = new List<TriggerPart>();
        public List<TriggerPart> Effects { get; } = new List<TriggerPart>();
        public Trigger(string name, object[] flags) { Name = name; Flags = flags; }
    }

    public abstract class RandomMap
    {
        [ThreadStatic] internal static RandomMap Current;

        // What the game's part gives the map.
        public Dictionary<string, string> Variables { get; } = new Dictionary<string, string>();
        public Random Random { get; set; } = new Random();

        // What the map kept.
        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public Dictionary<int, (float X, float Z)> PlayerLocations { get; } = new Dictionary<int, (float X, float Z)>();
        public List<Placement> Placements { get; } = new List<Placement>();
        public List<string> Constraints { get; } = new List<string>();
        public List<Trigger> Triggers { get; } = new List<Trigger>();
        public List<string> Log { get; } = new List<string>();
        public List<string> Status { get; } = new List<string>();
        public string Terrain { get; private set; }
        public string LightingSet { get; private set; }
        public bool SkipBeautify { get; private set; }
        private List<XElement> _scenarioObjects = new List<XElement>();

        public string region { get; private set; } = "";
        public int cNumberPlayers => Players.Count;

        protected RandomMap() { Current = this; }

        public abstract void Main();

        public void Info(string text) { Log.Add(text); Console.WriteLine("Info: " + text); }

        public void SetStatusText(string text, float progress)
        {
            Status.Add(text);
            Console.WriteLine("Status: [" + progress.ToString(CultureInfo.InvariantCulture) + "] " + text);
        }

        /** The value the game's part gave for the name, read as the default's type, else the default. */
        public T VariableGet<T>(string name, T defaultValue) =>
            Variables.TryGetValue(name, out string value)
                ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture)
                : defaultValue;

        /** Both ends included. */
        public int RandInt(int min, int max) => Random.Next(min, max + 1);

        public void GetTerrain(string name) { Terrain = name; }

        public void SetSkipBeautify(bool skip) { SkipBeautify = skip; }

        public void SetLightingSet(string name) { LightingSet = name; }

        /** Reads the stand-in's own scenario XML: the region, the players and the objects to place. */
        public void InitializeFromScenario(string file)
        {
            XElement scenario = XElement.Load(file);
            region = (string)scenario.Attribute("region") ?? "";
            foreach (XElement p in scenario.Elements("player"))
            {
                var player = new Player((int)p.Attribute("id"), (int)p.Attribute("civ"), (int)p.Attribute("team"), (bool)p.Attribute("human"));
                Players[player.Id] = player;
            }
            _scenarioObjects = scenario.Elements("object").ToList();
        }

        public void PlaceExternalObjects(Class objectClass, int playerId)
        {
            foreach (XElement o in _scenarioObjects)
            {
                Placements.Add(new Placement((string)o.Attribute("proto"), playerId, (float)o.Attribute("x"), (float)o.Attribute("z"), 1, objectClass.Name));
            }
        }

        public void PlacePlayer(int playerId, float xFraction, float zFraction) { PlayerLocations[playerId] = (xFraction, zFraction); }
        public float PlayerLocXFraction(int playerId) => PlayerLocations[playerId].X;
        public float PlayerLocZFraction(int playerId) => PlayerLocations[playerId].Z;

        public bool IsPlayerHuman(int playerId) => Players[playerId].Human;
        public int GetPlayerTeam(int playerId) => Players[playerId].Team;
        public int GetPlayerCiv(int playerId) => Players[playerId].Civ;

        public void CreateTrigger(string name, bool active, bool allConditions) =>
            Triggers.Add(new Trigger(name, new object[] { active, allConditions }));

        public void CreateTrigger(string name, bool active, bool allConditions, bool loop, int conditionType, bool runImmediately, bool highPriority) =>
            Triggers.Add(new Trigger(name, new object[] { active, allConditions, loop, conditionType, runImmediately, highPriority }));

        private Trigger CurrentTrigger => Triggers.Count > 0 ? Triggers[^1]
            : throw new InvalidOperationException("No trigger has been created yet.");

        private static TriggerPart Last(List<TriggerPart> parts, string kind) => parts.Count > 0 ? parts[^1]
            : throw new InvalidOperationException("The current trigger has no " + kind + " yet.");

        public void AddTriggerEffect(string name) => CurrentTrigger.Effects.Add(new TriggerPart(name));
        public void SetTriggerEffectParam(string name, string value) => SetEffectParam(name, value);
        public void SetTriggerEffectParamInt(string name, int value) => SetEffectParam(name, value);
        public void SetTriggerEffectParamFloat(string name, float value) => SetEffectParam(name, value);
        public void SetTriggerEffectParamArmy(string name, int playerId, int armyId) => SetEffectParam(name, (playerId, armyId));
        public void SetTriggerEffectParamUnit(string name, int unitId) => SetEffectParam(name, unitId);
        private void SetEffectParam(string name, object value) =>
            Last(CurrentTrigger.Effects, "effect").Params.Add(new KeyValuePair<string, object>(name, value));

        public void AddTriggerCondition(string name) => CurrentTrigger.Conditions.Add(new TriggerPart(name));
        public void SetTriggerConditionParam(string name, string value) => SetConditionParam(name, value);
        public void SetTriggerConditionParamInt(string name, int value) => SetConditionParam(name, value);
        public void SetTriggerConditionParamFloat(string name, float value) => SetConditionParam(name, value);
        private void SetConditionParam(string name, object value) =>
            Last(CurrentTrigger.Conditions, "condition").Params.Add(new KeyValuePair<string, object>(name, value));
    }

    public class Class
    {
        public string Name { get; }
        public Class(string name) { Name = name; }
    }

    public class ClassDistanceConstraint
    {
        /** Registers itself with the map by name. */
        public ClassDistanceConstraint(string name, Class objectClass, float distance) =>
            RandomMap.Current.Constraints.Add(name + ": " + objectClass.Name + " " + distance.ToString(CultureInfo.InvariantCulture));
    }

    public class ObjectDef
    {
        private readonly string _name;
        private readonly List<(string Proto, int Count)> _items = new List<(string Proto, int Count)>();
        public float MinDistance { get; private set; }
        public float MaxDistance { get; private set; }

        public ObjectDef(string name) { _name = name; }

        public void AddItem(string proto, int count, float clusterDistance) => _items.Add((proto, count));
        public void SetMinDistance(float distance) { MinDistance = distance; }
        public void SetMaxDistance(float distance) { MaxDistance = distance; }

        /** Keeps each item as a placement for the player at the location, times over. */
        public void PlaceAtLoc(int playerId, float xFraction, float zFraction, int times)
        {
            foreach (var item in _items)
            {
                RandomMap.Current.Placements.Add(new Placement(item.Proto, playerId, xFraction, zFraction, item.Count * times, _name));
            }
        }
    }
}
