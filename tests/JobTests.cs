/*
 * Drives the example's scenes end to end through Host. Each test loads a scene, runs frames for a
 * span of seconds, and clicks, drags or taps by object name or screen point. It then checks shown
 * objects, labels, audio, PlayerPrefs, saved scores and console output. Timings lean on GameTest:
 * Play has already run 5.5 s, past the four-second count-down, and each Click runs 0.04 s.
 * PlayerPrefs, the data folder and static fields such as BoostsI.BoostWorkTime carry between the
 * steps of a test, so step order matters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One test for each job of shared/JOBS.md, run from the scene that starts it.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void J01_BootLoadsTheMenuWithItsMusic()
    {
        // Boot hands over to Menu within 0.1 s; music is checked by clip name and by the playing
        // flag that the stub AudioSource sets on Play.
        Start("Boot");
        Host.Run(0.1f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(Shown("MainMenu"));
        Assert.Equal("menu theme", AudioManager.instance.musicSources.clip.name);
        Assert.True(AudioManager.instance.musicSources.isPlaying);
    }

    [Fact]
    public void J02_MenuPanelsShowOneAtATimeWithTheClick()
    {
        Start("Menu");
        Click("Options");
        Assert.True(Shown("OptionsMenu"));
        Assert.False(Shown("MainMenu"));
        Click("OptionsBack");
        Click("Levels");
        Assert.True(Shown("LevelMenu"));
        Assert.False(Shown("OptionsMenu") || Shown("MainMenu"));
        Click("LevelsBack");
        Assert.True(Shown("MainMenu"));
        // Options, OptionsBack, Levels and LevelsBack each play one "click" one-shot, giving the
        // 4.
        Assert.Equal(4, OneShots.Count(n => n == "click"));
    }

    [Fact]
    public void J03_MusicAndSoundTogglesHoldInTheLevelAndTheNextRun()
    {
        Start("Menu");
        Click("Options");
        Click("Music");
        Click("Sound");
        Assert.Equal("MUSIC: OFF", Label("MusicText"));
        Assert.Equal("SOUND EFFECT: OFF", Label("SoundText"));
        // Loading a level straight afterwards shows that the stored toggles reach both the music
        // source and the effects source.
        Start("Example");
        Assert.True(AudioManager.instance.musicSources.mute && Sfx.mute);

        // After the restart the menu is expected to read the toggles back from the same data
        // folder, and muted music is not started.
        Host.Reset();
        Start("Menu");
        Assert.True(AudioManager.instance.musicSources.mute);
        Assert.False(AudioManager.instance.musicSources.isPlaying);
        // Setting either volume to 0 is expected to clear its mute flag and store 0 under its own
        // key, so the two keys sum to 0.
        Object.FindObjectOfType<Menu>().SetSfxVolume(0);
        Object.FindObjectOfType<Menu>().SetMusicVolume(0);
        Assert.False(Sfx.mute || AudioManager.instance.musicSources.mute);
        Assert.Equal(0, PlayerPrefs.GetInt("SFX Volume") + PlayerPrefs.GetInt("Music Volume"));
    }

    [Fact]
    public void J04_ControlTogglesTheModeSideTheStickAndTheLevelShowsThem()
    {
        Start("Menu");
        Click("Options");
        // From the fresh state the first press selects the dual-stick mode, which hides SideText;
        // the second selects the stick-plus-tap mode, whose side starts at LEFT and which is
        // stored as InputControl 1.
        Click("Control");
        Assert.Equal("INPUT: DUAL VIRTUAL DPADS", Label("ControlText"));
        Assert.False(Shown("SideText"));
        Click("Control");
        Assert.Equal("INPUT: DPAD + TAP LEFT", Label("ControlText") + " " + Label("SideText"));
        Click("Side");
        Assert.Equal("RIGHT", Label("SideText"));
        Assert.Equal(1, PlayerPrefs.GetInt("InputControl"));
        // A third press returns to the dual mode. The level must then build the dual layout and
        // hand its DualMove stick to the player's controller.
        Click("Control");
        Assert.Equal("INPUT: DUAL VIRTUAL DPADS", Label("ControlText"));
        Play();
        Assert.True(Shown("DualMove"));
        Assert.False(Shown("LeftStick") || Shown("RightStick"));
        Assert.Same(Find<VirtualJoystick>("DualMove"), Player.GetComponent<PlayerTransController>().joystick);
    }

    [Fact]
    public void J05_CameraModeIsStoredShownAgainAndUsedByTheLevel()
    {
        Start("Menu");
        Click("Options");
        Click("Camera");
        Assert.Equal("CAMERA: FIXED", Label("CameraText"));
        // Reloading Menu checks that the label is rebuilt from the stored camera mode.
        Start("Menu");
        Click("Options");
        Assert.Equal("CAMERA: FIXED", Label("CameraText"));
        Play();
        // With the fixed camera the position taken after Play must not change, even though the
        // tank jumps to 10, 10 and two seconds pass.
        Vector3 before = Find("Main Camera").transform.position;
        MoveTo(Player, 10, 10);
        Host.Run(2);
        Assert.Equal(before, Find("Main Camera").transform.position);
    }

    [Fact]
    public void J06_LevelSelectGoesThroughTheLoadScene()
    {
        Start("Menu");
        Click("Levels");
        // Host.Click is called without a run, so the Load scene can be checked before its next
        // frame; one Host.Frame then moves on to level 1.
        Host.Click("1");
        Assert.Equal("Load", SceneManager.GetActiveScene().name);
        Assert.Equal("iphone background", Find<UnityEngine.UI.Image>("Background").sprite.name);
        Host.Frame();
        Assert.Equal("1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J07_PlayStartsTheExampleLevel()
    {
        Start("Menu");
        Click("Play");
        Assert.Equal("Example", SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<GameController>());
    }

    [Fact]
    public void J08_QuitAndExitEndTheProgram()
    {
        Start("Menu");
        // Quit only sets Host.QuitRequested through the stub Application.Quit; after the reset,
        // Menu.ExitGame must reach the same flag.
        Click("Quit");
        Assert.True(Host.QuitRequested);
        Host.Reset();
        Start("Menu");
        Object.FindObjectOfType<Menu>().ExitGame();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void J09_LevelCountsDownThenStartsEverything()
    {
        Start("Example");
        var texts = new List<string>();
        // Count is read once a second for four seconds, one reading per step of the count-down.
        for (int i = 0; i < 4; i++) { Host.Run(1); texts.Add(Label("Count")); }
        Assert.All(texts, t => Assert.Contains("LEVEL Example", t));
        // Takes the last run of tag-free text. For a label ending in <b>3</b>, Split('>') gives
        // "<b", "3</b" and ""; the second-to-last is "3</b", and cutting at '<' leaves "3".
        Assert.Equal(new[] { "3", "2", "1", "START" }, texts.Select(t => t.Split('>')[^2].Split('<')[0]));
        // At 5.5 s in all the label is gone, music plays, Pause can be pressed, and the player,
        // tower and enemy are all started.
        Host.Run(1.5f);
        Assert.False(Shown("Count"));
        Assert.True(AudioManager.instance.musicSources.isPlaying);
        Assert.True(Host.Click("Pause"));
        Assert.True(Player.GetComponent<PlayerTransController>().isStarted);
        Assert.True(Find<Shooting>("Tower").shootAvailable);
        Assert.True(Find<EnemyController>("EnemyTank").shootAvailable);
        Assert.Contains("[Answers] Start Level Level num=Example", console.ToString());
    }

    [Fact]
    public void J10_TheStickMovesTheTankAndTheCameraFollows()
    {
        Play();
        Vector3 camera = Find("Main Camera").transform.position;
        // After one second of dragging, the tank's x is about 15, matching the base speed of 15
        // that J20 asserts. After release it stays there while the camera has moved right.
        Host.Drag("LeftStick", 50 + 300, 50 + 150);
        Host.Run(1);
        Assert.InRange(Player.transform.position.x, 14.5f, 15.5f);
        Host.Release("LeftStick");
        Host.Run(1);
        Assert.InRange(Player.transform.position.x, 14.5f, 15.5f);
        Assert.True(Find("Main Camera").transform.position.x > camera.x);
    }

    [Fact]
    public void J11_ATapTurnsTheTowerAndFiresOneShellAfterTheCooldown()
    {
        Play();
        // Through TapGround the point 10 units left of the origin is 479.5, 375 on screen; the
        // tower turns to -x and fires at once.
        TapGround(-10, 0);
        Shooting tower = Find<Shooting>("Tower");
        Assert.True(tower.transform.forward.x < -0.99f);
        Assert.Equal(1, ActiveShells("Shell"));
        // A tap inside the cooldown fires nothing; after 0.5 s, the base cooldown J20 asserts, a
        // third tap fires the second shell.
        TapGround(-10, 0);
        Assert.Equal(1, ActiveShells("Shell"));
        Host.Run(0.5f);
        TapGround(-10, 0);
        Assert.Equal(2, ActiveShells("Shell"));
        // Two shots give 12 particles on the first muzzle system, leave recoil as the playing
        // animation and play "shot" once each.
        Assert.Equal(12, tower.shotFire[0].emitted);
        Assert.Equal("recoil", tower.recoil.playing);
        Assert.Equal(2, OneShots.Count(n => n == "shot"));
    }

    [Fact]
    public void J12_AShellHitsRicochetsAndTimesOut()
    {
        Play();
        // A shot up the z axis hits the EnemyTank within 0.5 s for one point, and the shell is
        // gone on impact.
        TapGround(0, 15);
        Host.Run(0.5f);
        Assert.Equal(2, Hp("EnemyTank"));
        Assert.Equal(0, ActiveShells("Shell"));

        // After 0.5 s more for the cooldown, a shot toward 10, 4 is expected to ricochet: half a
        // second later it heads to -x and +z with ricTarget 0.
        Host.Run(0.5f);
        TapGround(10, 4);
        Host.Run(0.5f);
        Ammo shell = (Ammo)Object.FindObjectsOfType(typeof(Ammo)).Single();
        Assert.True(shell.transform.forward.x < -0.9f && shell.transform.forward.z > 0.3f);
        Assert.Equal(0, shell.ricTarget);
        // The shell is still alive 1.9 s after firing and gone by 2.1 s, which brackets its
        // lifetime.
        Host.Run(1.4f);
        Assert.Equal(1, ActiveShells("Shell"));
        Host.Run(0.2f);
        Assert.Equal(0, ActiveShells("Shell"));
    }

    [Fact]
    public void J13_DamageShowsHeartsAndDeathScores30()
    {
        Play();
        Player.GetComponent<Health>().ApplyDamage(1);
        Assert.True(Shown("Heart2") && !Shown("Heart3"));
        // A hit beyond the EnemyTank's health is followed by one more; a single die clip and a
        // score of 30 are expected, so the death counts once.
        Find<Health>("EnemyTank").ApplyDamage(3);
        Find<Health>("EnemyTank").ApplyDamage(1);
        // The first child's light is lit on death; 0.2 s later the tank is gone and its death
        // effect has spawned.
        Light flash = Find("EnemyTank").transform.GetChild(0).GetComponent<Light>();
        Assert.True(flash.enabled);
        Host.Run(0.2f);
        Assert.False(Shown("EnemyTank"));
        Assert.True(Shown("TankDieEffect(Clone)"));
        Assert.Single(OneShots, clip => clip == "die");
        Assert.Equal(30, ScoreKeeper.Keeper.score);
    }

    [Fact]
    public void J14_EnemiesFireRunInAndLob()
    {
        Play();
        Assert.True(Find<EnemyController>("EnemyTank").CanSeeTarget);
        Host.Run(3);
        Assert.Equal(2, Hp("Player"));
        // Once the EnemyTank is dead, the Kamikaze is gone within four seconds, taking a second
        // point from the player.
        Find<Health>("EnemyTank").ApplyDamage(3);
        Host.Run(4);
        Assert.False(Shown("Kamikaze"));
        Assert.Equal(1, Hp("Player"));
    }

    [Fact]
    public void J14_TheTurretLobsAndTheMineBlowsUp()
    {
        Play();
        // Near 35, 40 the turret costs at least one point in three seconds, with at least one
        // BulletForVisor or LifeTimeNullGB alive.
        MoveTo(Player, 35, 40);
        Host.Run(3);
        int hp = Hp("Player");
        Assert.True(hp < 3);
        Assert.True(Object.FindObjectsOfType(typeof(BulletForVisor)).Length + Object.FindObjectsOfType(typeof(LifeTimeNullGB)).Length > 0);
        // Moving onto -30, -20 sets off the Mine, which costs exactly one point and disappears.
        MoveTo(Player, -30, -20);
        Host.Run(0.5f);
        Assert.Equal(hp - 1, Hp("Player"));
        Assert.False(Shown("Mine"));
    }

    [Fact]
    public void J15_WinShowsTheScoresAndSavesTheBest()
    {
        Play();
        // Two kills give 60; LifeSaved shows 30 and the total is 90, yet the level's saved best is
        // the 60 kill score.
        Find<Health>("EnemyTank").ApplyDamage(3);
        Find<Health>("Kamikaze").ApplyDamage(1);
        Host.Run(2.5f);
        Assert.True(Shown("WinPanel"));
        Assert.Equal("60", Label("KilledEnemies"));
        Assert.Equal("30", Label("LifeSaved"));
        Assert.Equal("90", Label("TotalScore"));
        Assert.Equal(60, SaveLoadManager.LoadScore()["Example"]);
        Assert.True(AudioManager.instance.musicSources == null);
    }

    [Fact]
    public void J16_LoseShowsGameOverAndSavesNoLowScore()
    {
        // With no kills nothing is saved and no score.save exists; RuleTests shows that a score of
        // 90 is saved on a loss.
        Lose();
        Assert.True(Shown("GameOverPanel"));
        Assert.False(Shown("WinPanel"));
        Assert.False(System.IO.File.Exists(Application.persistentDataPath + "/score.save"));
    }

    [Fact]
    public void J17_EveryThirdFinishedLevelShowsAnAd()
    {
        // A counter of 2 makes this finished level the third: one ad is shown and the counter
        // reaches 3.
        PlayerPrefs.SetInt("_levelsPlayed", 2);
        int shown = AdColony.Ads.Shown;
        Lose();
        Assert.Equal(shown + 1, AdColony.Ads.Shown);
        Assert.Equal(3, PlayerPrefs.GetInt("_levelsPlayed"));
    }

    [Fact]
    public void J18_PauseStopsTheGameUntilResume()
    {
        Play();
        // With timeScale 0 the drag and the tap during the next second move nothing and fire
        // nothing.
        Click("Pause");
        Assert.True(Shown("PausePanel"));
        Assert.Equal(0, Time.timeScale);
        Host.Drag("LeftStick", 350, 200);
        TapGround(-10, 0);
        Host.Run(1);
        Assert.Equal(0, Player.transform.position.x);
        Assert.Equal(0, ActiveShells("Shell"));
        Host.Release("LeftStick");
        Click("Resume");
        Host.Run(0.2f);
        Assert.Equal(GameController.LevelState.Play, Object.FindObjectOfType<GameController>().CurrentState);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Host.Click("Pause"));
    }

    [Fact]
    public void J19_PanelButtonsGoToTheMenuOrRetry()
    {
        // Reads a private static delegate field by reflection and counts its subscribers, giving 0
        // when the field is null.
        int Handlers(System.Type type, string name) => ((System.Delegate)type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))?.GetInvocationList().Length ?? 0;
        Play();
        // Counts are taken in the first level; after going to Menu, losing level 1 and retrying,
        // they must be unchanged, so no scene change leaves extra subscribers.
        int menuHandlers = Handlers(typeof(EventManager), "OnGameMenuButtonClicked"), winHandlers = Handlers(typeof(GameController), "WinOverStatic");
        Click("Pause");
        Click("PauseMenu");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Lose("1");
        Click("LoseRetry");
        Assert.Equal("1", SceneManager.GetActiveScene().name);
        Assert.True(Player.activeSelf);
        Assert.Equal(menuHandlers, Handlers(typeof(EventManager), "OnGameMenuButtonClicked"));
        Assert.Equal(winHandlers, Handlers(typeof(GameController), "WinOverStatic"));
    }

    [Fact]
    public void J20_ASpeedBoostWorksForItsTimeThenEnds()
    {
        Play();
        // The static boost time is cut to 1 s so that the boost ends within the test.
        BoostsI.BoostWorkTime = 1;
        MoveTo(Player, -8, 0);
        Host.Run(0.2f);
        Assert.False(Shown("SpeedBoost"));
        Assert.True(Shown("SpeedIcon"));
        // While the speed boost runs the speed is 25 and the cooldown 0.3 s; one second later they
        // are back to 15 and 0.5 s.
        Assert.Equal(25, Player.GetComponent<PlayerTransController>().speed);
        Assert.Equal(0.3f, Find<Shooting>("Tower").cooldown, 3);
        Assert.Contains("pickup", OneShots);
        Host.Run(1);
        Assert.False(Shown("SpeedIcon"));
        Assert.Equal(15, Player.GetComponent<PlayerTransController>().speed);
        Assert.Equal(0.5f, Find<Shooting>("Tower").cooldown, 3);
    }

    [Fact]
    public void J21_AnAoeShellDamagesEveryEnemy()
    {
        Play();
        // 8, -8 holds the AOE pickup. From the origin, one shot costs the EnemyTank a point and
        // also kills the Kamikaze.
        MoveTo(Player, 8, -8);
        Host.Run(0.2f);
        MoveTo(Player, 0, 0);
        TapGround(0, 15);
        Host.Run(3.5f);
        Assert.Equal(2, Hp("EnemyTank"));
        Assert.False(Shown("Kamikaze"));
        Assert.Equal(0, ActiveShells("AOEShell"));
    }

    [Fact]
    public void J22_APturTowerFiresMissilesAtTheNearestEnemy()
    {
        Play();
        // Driving to 0, -10 swaps the Tower for a PTURTower; a tap beside the tank launches one
        // missile that costs the EnemyTank a point within 1.5 s.
        MoveTo(Player, 0, -10);
        Host.Run(0.2f);
        Assert.False(Shown("Tower"));
        Assert.True(Shown("PTURTower(Clone)"));
        TapGround(5, -10);
        Assert.Equal(1, ActiveShells("Missile"));
        Host.Run(1.5f);
        Assert.Equal(2, Hp("EnemyTank"));
    }

    [Fact]
    public void J23_BestTotalSumsTheSavedLevels()
    {
        // Two saved levels give 50 + 70 = 120 on entering Menu, and calling HighScore again must
        // not add them twice.
        SaveLoadManager.SaveScore(new Dictionary<string, int> { ["1"] = 50, ["2"] = 70 });
        Start("Menu");
        Assert.Equal(120, ScoreKeeper.Keeper.TotalScore);
        ScoreKeeper.Keeper.HighScore();
        Assert.Equal(120, ScoreKeeper.Keeper.TotalScore);
    }

    [Fact]
    public void J24_LeaderboardSignsInReportsAndShows()
    {
        // NotNow hides the login panel, and Leaderboard brings it back while the player is not
        // signed in. Login hides it and reports 120 to the board; a second Leaderboard press
        // prints the board to the console.
        SaveLoadManager.SaveScore(new Dictionary<string, int> { ["1"] = 50, ["2"] = 70 });
        Start("Menu");
        Assert.True(Shown("LoginPanel"));
        Click("NotNow");
        Assert.False(Shown("LoginPanel"));
        Click("Leaderboard");
        Assert.True(Shown("LoginPanel"));
        Click("Login");
        Assert.False(Shown("LoginPanel"));
        Assert.Equal(120, Social.Boards[GCSocial.leaderboardID]);
        Click("Leaderboard");
        Assert.Contains("YOUR_LEADERBOARD_ID: 120", console.ToString());
    }

    [Fact]
    public void J25_LevelMusicIsOneOfItsThemes()
    {
        Start("2");
        Assert.StartsWith("theme ", AudioManager.instance.musicSources.clip.name);
    }

    [Fact]
    public void J26_SoundGroupsGiveAClipOfTheGroup()
    {
        Start("Example");
        SoundLibrary library = Object.FindObjectOfType<SoundLibrary>();
        // A group name returns one of its clips, named with the group name and a space; an unknown
        // group gives null.
        Assert.StartsWith("shot ", library.GetClipFromName("shot").name);
        Assert.Null(library.GetClipFromName("no such group"));
    }
}
