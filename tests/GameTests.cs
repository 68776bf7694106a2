/*
 * Drives the plugin through the stub game, checking its log and spawned throne. Start points the
 * console at a new StringWriter before Game.Start clears the stub's behaviours and coroutines, and
 * Run returns the whole log since that start. The throne is read from the plugin's private
 * spawnedThrone field by reflection. Tests that alter files on disk write the bundle back and
 * delete the config.
 */
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using GodlyThrone;
using UnityEngine;
using Xunit;

public class GameTests
{
    const string Bundle = "BepInEx/plugins/GodlyThrone/GodlyThrone.bundle", Config = "BepInEx/config/com.godlythrone.mod.cfg";
    GodlyThronePlugin plugin;
    StringWriter log;

    string Start(params string[] commands) { System.Console.SetOut(log = new()); plugin = Game.Start(); return Run(commands); }
    string Run(params string[] commands) { foreach (var c in commands) Game.Run(c); return log.ToString(); }
    GameObject Throne => (GameObject)typeof(GodlyThronePlugin).GetField("spawnedThrone", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugin);

    [Fact]
    public void StartLoadsBundleAndRegistersPrefab()
    {
        Assert.Matches("(?s)loaded!.*successfully.*asset: assets/throne_prefabs/lokithrone.prefab.*asset: .*successfully!.*registered.*requested!", Start());
        var text = File.ReadAllText(Bundle);
        File.Delete(Bundle);
        var missing = Start("L");
        File.WriteAllText(Bundle, "assets/other.prefab");
        var wrong = Start();
        File.WriteAllText(Bundle, text);
        Assert.Contains("[Error  :Godly Throne] Godly Throne bundle failed", missing);
        Assert.Contains("reference!", missing);
        Assert.Contains("prefab could not be found!", wrong);
    }

    [Fact]
    public void SummonStandsLevelThreeUnitsAheadFacingThePlayer()
    {
        // Yaw 90 faces the player along +x, so the throne stands three units on at (4, 2, 3),
        // level despite the -30 pitch, and faces back along -x.
        var log = Start("pose 1 2 3 90 -30", "L");
        Assert.Contains("Actual throne position: (4.00, 2.00, 3.00)", log);
        Assert.Contains("Animator enabled: False", log);
        Assert.True(System.Numerics.Vector3.Distance(Throne.transform.forward, new(-1, 0, 0)) < 1e-5);
        Start();
        Object.Destroy(PlayerAvatar.instance);
        Assert.Contains("PlayerAvatar instance not found!", Run("L"));
        Assert.True(Throne == null);
    }

    [Fact]
    public void PositionIsLoggedOneSecondAfterSummon()
    {
        // At 60 frames a second the L press is frame 1, so a one-second wait resumes at frame 61:
        // wait 0.9 reaches frame 55, and wait 0.1 reaches frame 61.
        Assert.DoesNotContain("after 1 second", Start("L", "wait 0.9"));
        Assert.Contains("after 1 second: (0.00, 0.00, 3.00)", Run("wait 0.1"));
        Assert.Contains("destroyed within 1 second.", Start("L", "wait 0.5", "L", "wait 1"));
    }

    [Fact]
    public void NextPressRemovesTheThroneUnlessAGuestInARoom()
    {
        // Presses alternate summon and remove, so three give one removal and leave a throne.
        Assert.Single(Regex.Matches(Start("L", "L", "L"), "removed!"));
        Assert.True(Throne != null);
        Assert.Contains("[Warning:Godly Throne] Only the host", Start("room guest", "L", "L"));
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
        // With the key bound to K, pressing L no longer summons.
        File.WriteAllText(Config, "[General]\nSummonKey = K\n");
        string withL = Start("L"), withK = Start("K");
        File.Delete(Config);
        Assert.DoesNotContain("pressed!", withL);
        Assert.Contains("pressed!", withK);
    }
}
