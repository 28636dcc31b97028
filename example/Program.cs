// Does the game's part: makes an RMScript, hands it the map variables given as name=value
// arguments, calls Main() and prints what the stand-in for the game's random map builder kept.
using System;
using System.Linq;
using RandomMapBuilder;

var map = new RMScript();
foreach (string arg in args)
{
    string[] pair = arg.Split('=', 2);
    map.Variables[pair[0]] = pair.Length > 1 ? pair[1] : "";
}
map.Main();

Console.WriteLine("Lighting set: " + (map.LightingSet ?? "(scenario's own)"));
foreach (var location in map.PlayerLocations)
{
    Console.WriteLine($"Player {location.Key} placed at ({location.Value.X}, {location.Value.Z})");
}
foreach (Placement p in map.Placements)
{
    Console.WriteLine($"Placed {p.Count} x {p.Proto} for player {p.Player} at ({p.X}, {p.Z}) [{p.Group}]");
}
static string Describe(TriggerPart part) => part.Name + "(" + string.Join(", ", part.Params.Select(p => p.Key + "=" + p.Value)) + ")";
foreach (Trigger trigger in map.Triggers)
{
    Console.WriteLine($"Trigger {trigger.Name} [{string.Join(", ", trigger.Flags)}]");
    trigger.Conditions.ForEach(c => Console.WriteLine("  if " + Describe(c)));
    trigger.Effects.ForEach(e => Console.WriteLine("  do " + Describe(e)));
}
