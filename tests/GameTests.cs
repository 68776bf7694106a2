using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using GodlyThrone;
using UnityEngine;
using Xunit;

public class GameTests
{
    static readonly string Plugin = System.AppContext.BaseDirectory + "BepInEx/", Bundle = Plugin + "plugins/GodlyThrone/GodlyThrone.bundle", Config = Plugin + "config/com.godlythrone.mod.cfg";
    GodlyThronePlugin plugin;
    StringWriter log;

    string Start(params string[] commands) { System.Console.SetOut(log = new()); plugin = Game.Start(); return Run(commands); }
    string Run(params string[] commands) { foreach (var c in commands) Game.Run(c); return log.ToString(); }
    GameObject Throne => (GameObject)typeof(GodlyThronePlugin).GetField("spawnedThrone", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugin);

    [Fact]
    public void StartLoadsBundleAndRegistersPrefab()
    {
        Assert.Matches("(?s)plugin loaded!.*successfully.*asset: assets/throne_prefabs/lokithrone.prefab.*asset: .*prefab loaded successfully!.*registered.*requested!", Start());
        Assert.NotNull(REPOLib.Modules.NetworkPrefabs.GetNetworkPrefabRef("lokithrone"));
        var text = File.ReadAllText(Bundle);
        File.Delete(Bundle);
        var missing = Start();
        File.WriteAllText(Bundle, "assets/other.prefab Animator");
        var wrong = Start();
        File.WriteAllText(Bundle, text);
        Assert.Contains("[Error  :Godly Throne] Godly Throne bundle failed to load!", missing);
        Assert.Contains("prefab could not be found!", wrong);
    }

    [Fact]
    public void SummonStandsLevelThreeUnitsAheadFacingThePlayer()
    {
        var log = Start("pose 1 2 3 90 -30", "L");
        Assert.Contains("Calculated throne position: (4.00, 2.00, 3.00)", log);
        Assert.Contains("Actual throne position: (4.00, 2.00, 3.00)", log);
        Assert.Contains("Root Animator enabled: False", log);
        Assert.True(System.Numerics.Vector3.Distance(Throne.transform.forward, new(-1, 0, 0)) < 1e-5);
        Start();
        Object.Destroy(PlayerAvatar.instance);
        Assert.Contains("PlayerAvatar instance not found!", Run("L"));
        Assert.True(Throne == null);
    }

    [Fact]
    public void PositionIsCheckedOneSecondAfterSummon()
    {
        Assert.DoesNotContain("after 1 second", Start("L", "wait 0.9"));
        Assert.Contains("Throne position after 1 second: (0.00, 0.00, 3.00)", Run("wait 0.1"));
        Assert.Contains("Throne was destroyed within 1 second.", Start("L", "wait 0.5", "L", "wait 1"));
    }

    [Fact]
    public void NextPressRemovesTheThroneUnlessAGuestInARoom()
    {
        var log = Start("L", "L", "L");
        Assert.Single(Regex.Matches(log, "removed!"));
        Assert.Equal(2, Regex.Matches(log, "pressed!").Count);
        Assert.Contains("[Warning:Godly Throne] Only the host can remove the throne!", Start("room guest", "L", "L"));
        Assert.True(Throne != null);
        Run("room host", "L");
        Assert.True(Throne == null);
    }

    [Fact]
    public void SummonKeyIsReadFromTheConfigFile()
    {
        File.Delete(Config);
        Start();
        Assert.Contains("SummonKey = L", File.ReadAllText(Config));
        File.WriteAllText(Config, "[General]\nSummonKey = K\n");
        string withL = Start("L"), withK = Start("K");
        File.Delete(Config);
        Assert.DoesNotContain("pressed!", withL);
        Assert.Contains("pressed!", withK);
    }
}
