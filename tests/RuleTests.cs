/*
 * Checks the edge rules the jobs rest on: the save file, best and total scores, the ad counter,
 * hearts, the dual aiming stick, ricochets, boost timing, blasts and line of sight. Some tests
 * reach private members by reflection or build scene objects on the spot. Run times are picked to
 * fall either side of a limit, such as a shell's lifetime or a boost's end.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    static string SaveFile => Path.Combine(Application.persistentDataPath, "score.save");

    [Fact]
    public void SaveLoadManagerHandlesNoFileNullAndDamage()
    {
        // With no file, level 1 at 0 is read. A saved null reads back as null, and five bytes that
        // are no valid save also give null.
        Assert.Equal(new Dictionary<string, int> { ["1"] = 0 }, SaveLoadManager.LoadScore());
        SaveLoadManager.SaveScore(null);
        Assert.Null(SaveLoadManager.LoadScore());
        File.WriteAllBytes(SaveFile, new byte[] { 5, 0, 0, 0, 1 });
        Assert.Null(SaveLoadManager.LoadScore());
    }

    [Fact]
    public void ScoreKeeperKeepsTheBestScoreOfALevel()
    {
        // A lower score leaves 80 stored; only a higher one, 90, replaces it.
        ScoreKeeper.Keeper.SetScore("1", 80);
        ScoreKeeper.Keeper.SetScore("1", 50);
        Assert.Equal(80, SaveLoadManager.LoadScore()["1"]);
        ScoreKeeper.Keeper.SetScore("1", 90);
        Assert.Equal(90, SaveLoadManager.LoadScore()["1"]);
    }

    [Fact]
    public void HighScoreSumsOnlyWithTwoOrMoreLevels()
    {
        // With a single saved level the total stays 0, unlike the 120 of J23 for two.
        SaveLoadManager.SaveScore(new Dictionary<string, int> { ["1"] = 50 });
        Start("Menu");
        Assert.Equal(0, ScoreKeeper.Keeper.TotalScore);
    }

    [Fact]
    public void TheLevelCounterGoesBackTo1AfterTheAd()
    {
        // A counter already at 3 goes back to 1 after the finished level, and no ad is shown.
        PlayerPrefs.SetInt("_levelsPlayed", 3);
        int shown = AdColony.Ads.Shown;
        Lose();
        Assert.Equal(1, PlayerPrefs.GetInt("_levelsPlayed"));
        Assert.Equal(shown, AdColony.Ads.Shown);
    }

    [Fact]
    public void ALostLevelSavesAScoreAbove89()
    {
        Play();
        // The score of 90 is set by hand before the loss and, unlike J16's zero score, is saved.
        ScoreKeeper.Keeper.score = 90;
        Player.GetComponent<Health>().ApplyDamage(3);
        Host.Run(2.5f);
        Assert.Equal(90, SaveLoadManager.LoadScore()["Example"]);
    }

    [Fact]
    public void HealthBarHidesAllForNoneAndShowsAllForMore()
    {
        Start("Example");
        HealthBar bar = Find<HealthBar>("WM");
        // 0 hides all three hearts; 5, more than there are, shows all three.
        bar.ShowHearts(0);
        Assert.False(Shown("Heart1") || Shown("Heart2") || Shown("Heart3"));
        bar.ShowHearts(5);
        Assert.True(Shown("Heart1") && Shown("Heart2") && Shown("Heart3"));
    }

    [Fact]
    public void TheSavedDualSchemeAimsWithTheShootingStick()
    {
        PlayerPrefs.SetInt("InputControl", 2);
        Play();
        Assert.True(Shown("DualMove") && Shown("DualAim"));
        Assert.False(Shown("LeftStick") || Shown("RightStick"));
        Shooting tower = Find<Shooting>("Tower");
        Assert.Same(Find<ShootingJoystick>("DualAim"), tower.joystick);
        // 1284 is far right on the 1334-wide screen; dragging there turns the tower to +x within
        // 0.5 s, and a tap 0.3 s after release still fires one shell.
        Host.Drag("DualAim", 1284, 200);
        Host.Run(0.5f);
        Assert.True(tower.transform.forward.x > 0.9f);
        Host.Release("DualAim");
        Host.Run(0.3f);
        TapGround(10, 0);
        Assert.Equal(1, ActiveShells("Shell"));
    }

    [Fact]
    public void AShellDiesOnItsSecondWall()
    {
        Play();
        // The wall at x = -12 spans z from -5 to 25 and lies across the path of the shot toward
        // 10, 4 after its first ricochet.
        var wall = new GameObject("Wall2") { tag = "Obstacles", layer = Scenes.WallLayer };
        wall.transform.position = new Vector3(-12, 1, 10);
        wall.AddComponent<BoxCollider>().size = new Vector3(1, 4, 30);
        TapGround(10, 4);
        Host.Run(0.3f);
        Assert.Equal(0, ((Ammo)Object.FindObjectsOfType(typeof(Ammo))[0]).ricTarget);
        // The shell is gone 1.2 s after firing, short of the roughly two-second lifetime that J12
        // measures.
        Host.Run(0.9f);
        Assert.Equal(0, ActiveShells("Shell"));
    }

    [Fact]
    public void ADefenceBoostStacksOnTheRunningOne()
    {
        Play();
        BoostsI.BoostWorkTime = 1;
        // The AOE and defence pickups are taken within 0.4 s and run together: the shields raise
        // HP to 5, and one second later the projectile is back to Shell.
        MoveTo(Player, 8, -8);
        Host.Run(0.2f);
        MoveTo(Player, -8, -8);
        Host.Run(0.2f);
        Shooting tower = Find<Shooting>("Tower");
        Assert.Equal("AOEShell", tower.projectile.name);
        Assert.True(Shown("AOEIcon") && Shown("Shield1") && Shown("Shield2"));
        Assert.Equal(5, Hp("Player"));
        Host.Run(1);
        Assert.Equal("Shell", tower.projectile.name);
        Assert.False(Shown("AOEIcon"));
    }

    [Fact]
    public void ALaterBoostKeepsItsWholeTime()
    {
        Play();
        BoostsI.BoostWorkTime = 1;
        MoveTo(Player, -8, 0);
        Host.Run(0.5f);
        MoveTo(Player, 8, -8);
        // The AOE pickup comes about 0.5 s after the speed boost; at 1.3 s it is still on, past
        // the speed boost's end, and by 1.8 s it has ended too.
        Host.Run(0.8f);
        Shooting tower = Find<Shooting>("Tower");
        Assert.Equal("AOEShell", tower.projectile.name);
        Host.Run(0.5f);
        Assert.Equal("Shell", tower.projectile.name);
    }

    [Fact]
    public void AnAoeShellOffTheHalfStepsStillBlowsUpAt25()
    {
        Play();
        MoveTo(Player, 8, -8);
        Host.Run(0.2f);
        MoveTo(Player, 0, 0);
        Ammo aoe = Find<Shooting>("Tower").projectile.GetComponent<Ammo>();
        ((SphereCollider)typeof(Ammo).GetField("col", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aoe)).radius = 0.3f;
        TapGround(0, 15);
        Host.Run(3.5f);
        Assert.Equal(2, Hp("EnemyTank"));
    }

    [Fact]
    public void AKamikazeWithAnotherBodyBlowsUpOnce()
    {
        Play();
        // With the Kamikadze field pointed at the Mine, a Kamikaze set 2 units from the player
        // costs exactly one point in a second.
        Find<KuboomK>("Kamikaze").Kamikadze = Find("Mine");
        MoveTo(Find("Kamikaze"), 2, 0);
        Host.Run(1);
        Assert.Equal(2, Hp("Player"));
    }

    [Fact]
    public void AWallRightInFrontBlocksFiring()
    {
        Play();
        // At 8, 10 a wall is right in front of the tower aimed at +x: the tower turns and the
        // muzzle particles fire, but no shell spawns.
        MoveTo(Player, 8, 10);
        TapGround(20, 10);
        Assert.True(Find("Tower").transform.forward.x > 0.99f);
        Assert.Equal(0, ActiveShells("Shell"));
        Assert.NotEqual(0, Find<Shooting>("Tower").shotFire[0].emitted);
    }

    [Fact]
    public void TheCameraEasesOnceAFrameTowardItsLimit()
    {
        Play();
        MoveTo(Player, 200, 0);
        CameraController camera = Find<CameraController>("Main Camera");
        float x = camera.transform.position.x;
        Host.Frame();
        // One frame moves x toward rightMaxPosition by cameraLerpDelay times the frame time; from
        // 0 with a limit of 40, a delay of 2 and a 0.02 s frame, that is 40 × 2 × 0.02 = 1.6.
        Assert.Equal(x + (camera.rightMaxPosition - x) * camera.cameraLerpDelay * Host.FrameTime, camera.transform.position.x, 4);
        Host.Run(20);
        Assert.InRange(camera.transform.position.x, 30, camera.rightMaxPosition);
    }

    [Fact]
    public void AnEnemyDoesNotSeeThroughAWall()
    {
        Play();
        // At 20, 15 a wall hides the player, so the EnemyTank fires no EnemyShell; at 0, 5 it sees
        // the player again within 0.1 s.
        MoveTo(Player, 20, 15);
        Host.Run(0.1f);
        Assert.False(Find<EnemyController>("EnemyTank").CanSeeTarget);
        Assert.Equal(0, ActiveShells("EnemyShell"));
        MoveTo(Player, 0, 5);
        Host.Run(0.1f);
        Assert.True(Find<EnemyController>("EnemyTank").CanSeeTarget);
    }
}
