/*
 * The game as a player tries it: each test starts the host as a process with its own prefs file
 * and a fixed seed, types commands and reads what it prints.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class GameTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own file under the temp folder through the Guid, so saved
    /// progress never leaks between tests. Dispose deletes it, and File.Delete does nothing when a
    /// test never wrote the file, so cleanup still succeeds for those tests.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), "letter-race-" + Guid.NewGuid().ToString("N") + ".json");

    public void Dispose() { File.Delete(prefs); }

    /// <summary>
    /// Starting, switching to O and waiting is the run the tests treat as finishing first with the
    /// default seed 3 from level 1 (FinishingFirstWinsAndSavesTheNextLevel checks it).
    /// BreakAllWalls then types C, A and T, the letters that TheSameLetterBreaksEachWall shows
    /// breaking the three walls.
    /// </summary>
    const string Win = "click StartBtn\nwait 1\nkey O\nwait 3.5\n";
    const string BreakAllWalls = Win + "key C\nwait 2\nkey A\nwait 1.1\nkey T\nwait 2\n";

    /// <summary>
    /// Takes the text after "player z=" or "robot z=" up to the next space and parses it with the
    /// invariant culture, so "robot z=31.5 letter=K" gives 31.5 on any machine locale. If the
    /// marker is missing, Split returns one piece and indexing [1] throws.
    /// </summary>
    static float Z(string screen, string who)
    {
        return float.Parse(screen.Split(who + " z=")[1].Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The host is given the scene, the seed and this test's prefs path, so two runs in one test
    /// share saved progress. All commands are written at once, and the run is expected to end with
    /// exit code 0 within two minutes, with no exception text in the output.
    /// </summary>
    string Play(string commands, int seed = 3, string scene = "Main")
    {
        var psi = new ProcessStartInfo("dotnet", $"Host.dll --scene {scene} --seed {seed} --prefs \"{prefs}\"")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
            StandardOutputEncoding = Encoding.UTF8,
        };
        using (var host = Process.Start(psi))
        {
            // Reading stdout starts before any input is written, so a host that prints a lot
            // cannot block on a full pipe while the test is still writing.
            var output = host.StandardOutput.ReadToEndAsync();
            host.StandardInput.Write(commands);
            // Closing stdin marks the end of the command list; the assertions below expect the
            // host to exit on its own after the last command.
            host.StandardInput.Close();
            Assert.True(host.WaitForExit(120000), "the host did not finish");
            Assert.Equal(0, host.ExitCode);
            Assert.DoesNotContain("Exception:", output.Result);
            return output.Result;
        }
    }

    /// <summary>What each "screen" command printed, in order.</summary>
    static List<string> Screens(string output)
    {
        // The host echoes each command as "> command", so every piece after "> screen\n", cut at
        // the next echoed command, is that screen's output. Skip(1) drops the text before the
        // first screen, and the last screen runs to the end of the output.
        return output.Split("> screen\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToList();
    }

    /// <summary>
    /// PlayerData is itself a JSON string nested inside the prefs JSON, which is why its quotes are
    /// escaped twice. For example, SavePlayer(3, 0, 1) writes
    /// {"strings":{"PlayerData":"{\"levelINdex\":3,\"curSkinIndex\":0,\"unlockedSkins\":1}"},"ints":{}}.
    /// The tests read unlockedSkins as a bit mask: 7 owns skins 0 to 2, and 5 owns 0 and 2. The
    /// ints parameter adds raw int prefs.
    /// </summary>
    void SavePlayer(int level, int skin, int unlocked, string ints = "")
    {
        File.WriteAllText(prefs, "{\"strings\":{\"PlayerData\":\"{\\\"levelINdex\\\":" + level + ",\\\"curSkinIndex\\\":" + skin +
            ",\\\"unlockedSkins\\\":" + unlocked + "}\"},\"ints\":{" + ints + "}}");
    }

    [Fact]
    public void StartShowsTheSavedLevelHudLettersBannerAndMusic()
    {
        SavePlayer(3, 0, 1);
        string output = Play("screen\n");
        Assert.Contains("[Scene] load Level3 (additive)", output);
        Assert.Contains("[AnyThink] banner show YOUR_BANNER_PLACEMENT_ID bottom", output);
        Assert.Contains("[Audio] play bgm_music", output);
        string screen = Screens(output)[0];
        Assert.Contains("Level/Current: text \"3\"", screen);
        Assert.Contains("Level/Next: text \"4\"", screen);
        Assert.Contains("StartBtn: button", screen);
        Assert.Contains("SkinBtn: button", screen);
        Assert.Contains("A B C D E F G H I J K L M N O P Q R S T U V W X Y Z: button", screen);
    }

    [Fact]
    public void StartButtonOrAFirstLetterStartsTheRaceAndHidesStartAndSkin()
    {
        // The second StartBtn click finds no target because the button is hidden once the race
        // runs, so the host logs "nothing to click" and only the B click acts.
        string output = Play("click StartBtn\nwait 1\nscreen\nclick StartBtn\nclick B\nwait 0.5\nscreen\n");
        var screens = Screens(output);
        Assert.Contains("[Input] nothing to click named StartBtn", output);
        Assert.DoesNotContain("StartBtn", screens[0]);
        Assert.DoesNotContain("SkinBtn", screens[0]);
        // The trailing space makes the check match only an exact 0, so a value such as 0.5 does
        // not count as standing still.
        Assert.DoesNotContain("player z=0 ", screens[0]);
        Assert.DoesNotContain("robot z=0 ", screens[0]);

        string byKey = Screens(Play("click StartBtn\nwait 1\nscreen\nwait 0.02\nkey B\nwait 0.5\nscreen\n"))[1];
        // The player's z must be the same whether B comes from its button or from a key press in
        // an otherwise matching run.
        Assert.Equal(Z(byKey, "player"), Z(screens[1], "player"));

        // Clicking a letter button before the race starts it, just as StartBtn does.
        string byLetter = Screens(Play("click K\nwait 1\nscreen\n"))[0];
        Assert.DoesNotContain("StartBtn", byLetter);
        Assert.Contains("letter=K", byLetter);
        Assert.DoesNotContain("player z=0 ", byLetter);
    }

    [Fact]
    public void KeysAndButtonsChangeTheLetterWithASwitchSoundAndAnEmoji()
    {
        string output = Play("key O\nscreen\nclick K\nscreen\n");
        var screens = Screens(output);
        Assert.Contains("player z=0 letter=O", screens[0]);
        Assert.Contains("Emoji0: image", screens[0]);
        Assert.Contains("letter=K", screens[1]);
        Assert.Contains("Emoji1: image", screens[1]);
        // Only the output after the K click is searched, so the switch sound is tied to that click
        // and not to the earlier key.
        Assert.Contains("[Audio] one-shot sound_switch", output.Split("> click K")[1]);
    }

    [Fact]
    public void HudShowsRankProgressAndAFreezeOfferThatCountsDownAndHides()
    {
        // The screens are taken 5, 7 and 17 seconds after the start. The freeze offer is absent at
        // 5, shown at 7 with its fill at 0.8, and gone again by 17.
        var screens = Screens(Play("click StartBtn\nwait 5\nscreen\nwait 2\nscreen\nwait 10\nscreen\n"));
        Assert.Contains("Rank: image rank_2", screens[0]);
        Assert.DoesNotContain("FrozenBtn", screens[0]);
        Assert.Contains("FrozenBtn: button", screens[1]);
        Assert.Contains("Freeze/Fill: image freeze_fill fill=0.8", screens[1]);
        // The robot marker's x starts with 1 and the player's is negative, which places the robot
        // ahead on the progress bar at 7 seconds.
        Assert.Matches("RobotMarker: image robot_marker, x=1[0-9.]+\n", screens[1]);
        Assert.Matches("PlayerMarker: image player_marker, x=-[0-9.]+\n", screens[1]);
        Assert.DoesNotContain("FrozenBtn", screens[2]);
    }

    [Fact]
    public void FreezingTheRobotGoesThroughTheRewardedAd()
    {
        string output = Play("click StartBtn\nwait 7\nclick FrozenBtn\nwait 0.1\nscreen\nwait 4\nscreen\nwait 1\nscreen\n");
        var screens = Screens(output);
        Assert.Contains("[AnyThink] rewarded show", output);
        Assert.Contains("[Umeng] event ad_rewardShowFinish_RobotFrozen", output);
        Assert.Contains("ice=on", screens[0]);
        Assert.DoesNotContain("FrozenBtn", screens[0]);
        // xUnit rounds both values to one decimal place before comparing, so the robot's z must
        // stay put, to within rounding, between 4.1 and 5.1 seconds after the freeze.
        Assert.Equal(Z(screens[1], "robot"), Z(screens[2], "robot"), 1);
    }

    [Fact]
    public void TheRobotPicksALetterAfterTwoSecondsAndStopsAtTheFinish()
    {
        // The screens are taken 1.9, 2.1, 12 and 14 seconds after the start, on either side of the
        // robot's two-second letter change and of its finish.
        var screens = Screens(Play("click StartBtn\nwait 1.9\nscreen\nwait 0.2\nscreen\nwait 9.9\nscreen\nwait 2\nscreen\n"));
        string RobotLetter(string screen) => System.Text.RegularExpressions.Regex.Match(screen, "robot z=[^ ]+ letter=(.)").Groups[1].Value;
        Assert.Equal("A", RobotLetter(screens[0]));
        Assert.NotEqual("A", RobotLetter(screens[1]));
        // InRange is inclusive, so any robot z from 30 to 34 passes at 12 seconds.
        Assert.InRange(Z(screens[2], "robot"), 30, 34);
        Assert.Equal(Z(screens[2], "robot"), Z(screens[3], "robot"), 1);
        Assert.Equal(RobotLetter(screens[2]), RobotLetter(screens[3]));
    }

    [Fact]
    public void FinishingFirstWinsAndSavesTheNextLevel()
    {
        string output = Play(Win + "screen\n");
        Assert.Contains("[Umeng] event game_maxlevel levelIndex=1", output);
        Assert.Contains("[Audio] one-shot sound_success", output);
        Assert.Contains("RunToEnd/Word0 RunToEnd/Word1 RunToEnd/Word2: text \"?\"", Screens(output)[0]);
        Assert.Contains("levelINdex\\u0022:2", File.ReadAllText(prefs));
    }

    [Fact]
    public void FinishingSecondFailsShowsAnAdAndReplaysTheSameLevel()
    {
        // After 15 seconds with no letter change, the robot finishes first and the level fails.
        // The second screen comes 3 seconds later, after the replay has loaded.
        string output = Play("click StartBtn\nwait 15\nscreen\nwait 3\nscreen\n");
        var screens = Screens(output);
        Assert.Contains("[LevelFailedWindow] animator Failed", screens[0]);
        Assert.DoesNotContain("[GamePlayTopWindow]", screens[0]);
        Assert.Contains("[Umeng] event game_levelFailed levelIndex=1", output);
        Assert.Contains("[AnyThink] interstitial show", output);
        Assert.Contains("[Scene] unload Level1", output);
        // Piece [1] runs from the first screen command to the second. Ending with the load line
        // means the reload of Level1 was the last thing printed before the second screen.
        Assert.EndsWith("[Scene] load Level1 (additive)", output.Split("> screen")[1].Trim());
        Assert.DoesNotContain("LevelFailedWindow", screens[1]);
        Assert.Contains("StartBtn: button", screens[1]);
    }

    [Fact]
    public void TheSameLetterBreaksEachWallAndTheLastShowsAnAd()
    {
        string output = Play(Win + "key C\nwait 2\nscreen\nkey A\nwait 1.1\nkey T\nwait 0.8\nscreen\n");
        var screens = Screens(output);
        Assert.Contains("RunToEnd/Word0: text \"C\"", screens[0]);
        Assert.Contains("RunToEnd/Word1 RunToEnd/Word2: text \"?\"", screens[0]);
        Assert.Contains("RunToEnd/Word2: text \"T\"", screens[1]);
        // Splitting on the sound's log line gives one more piece than it has occurrences, so 3
        // means one break sound for each wall.
        Assert.Equal(3, output.Split("[Audio] one-shot sound_break").Length - 1);
        string afterLast = output.Split("> key T")[1];
        Assert.Contains("[AnyThink] interstitial show", afterLast);
        Assert.DoesNotContain("LevelCompleteWindow", screens[1]);
    }

    [Fact]
    public void AnotherLetterOpensLevelCompleteWhichReplaysOnALateClickOrAfterTenSeconds()
    {
        // The first Continue click comes right when the window opens, and the window stays. The
        // second click, 2 seconds later, closes it and loads Level2.
        string output = Play(Win + "key B\nwait 2\nscreen\nclick Continue\nscreen\nwait 2\nclick Continue\nscreen\n");
        var screens = Screens(output);
        Assert.Contains("[LevelCompleteWindow] animator Complete", screens[0]);
        Assert.Contains("Word: text \"BALL\"", screens[0]);
        Assert.Contains("[LevelCompleteWindow]", screens[1]);
        Assert.DoesNotContain("[LevelCompleteWindow]", screens[2]);
        Assert.Contains("[Scene] load Level2 (additive)", output);

        // This run reads the prefs that the first run saved (level 2). Winning again saves level
        // 3, and after 12 seconds the window has closed by itself and Level3 loads.
        string waited = Play(Win + "key B\nwait 12\nscreen\n");
        Assert.DoesNotContain("[LevelCompleteWindow]", Screens(waited)[0]);
        Assert.Contains("[Scene] load Level3 (additive)", waited);
    }

    [Fact]
    public void TreasureOffersTheFirstLockedSkinAndClaimingUnlocksAndWearsIt()
    {
        // Mask 7 owns skins 0 to 2, so the treasure offers skin 3. Claiming it sets bit 3, which
        // gives 7 | 8 = 15, as checked against the saved prefs below.
        SavePlayer(1, 0, 7);
        string output = Play(BreakAllWalls + "wait 1\nscreen\nwait 4\nscreen\nclick Claim\nwait 0.1\nscreen\n");
        var screens = Screens(output);
        Assert.DoesNotContain("TreasureWindow", screens[0]);
        Assert.DoesNotContain("A B C D", screens[0]);
        Assert.Contains("[Audio] one-shot sound_reward", output);
        Assert.Contains("[TreasureWindow]", screens[1]);
        Assert.Contains("Model/Preview: renderer skin3", screens[1]);
        Assert.Contains("[Umeng] event game_skinUnlock skinIndex=3", output);
        Assert.Contains("player z=0 letter=A skin=skin3", screens[2]);
        Assert.DoesNotContain("TreasureWindow", screens[2]);
        Assert.Contains("unlockedSkins\\u0022:15", File.ReadAllText(prefs));
    }

    [Fact]
    public void ClosingTheTreasureShowsAnAdAndReloads()
    {
        string output = Play(BreakAllWalls + "wait 5\nclick CloseBtn\nwait 0.1\nscreen\n");
        string afterClose = output.Split("> click CloseBtn")[1];
        Assert.Contains("[AnyThink] interstitial show", afterClose);
        Assert.Contains("[Scene] load Level2 (additive)", afterClose);
        // With no SavePlayer call, the default skin0 is still worn after the reload.
        Assert.Contains("player z=0 letter=A skin=skin0", Screens(output)[0]);
    }

    [Fact]
    public void SkinWindowWearsAnOwnedSkinAndProgressSurvivesARestart()
    {
        // Mask 5 owns skins 0 and 2, so Skin1 shows as a disabled button with a tinted icon, and
        // clicking it leaves skin0 selected until Skin2 is clicked.
        SavePlayer(4, 0, 5);
        var screens = Screens(Play("click SkinBtn\nscreen\nclick Skin1\nclick Skin2\nscreen\nclick Close\nscreen\n"));
        Assert.Contains("Skins/Skin0: button, image skin_selecting", screens[0]);
        Assert.Contains("Skins/Skin1: button (disabled), image skin_normal", screens[0]);
        Assert.Contains("Skins/Skin1/Icon: image skin_icon_1 tinted", screens[0]);
        Assert.Contains("Preview: renderer skin0", screens[0]);
        Assert.Contains("Skins/Skin2: button, image skin_selecting", screens[1]);
        Assert.Contains("player z=0 letter=A skin=skin2", screens[1]);
        Assert.DoesNotContain("SkinWindow", screens[2]);

        // A fresh host on the same prefs file still shows level 4 and wears skin2, so both were
        // saved.
        string again = Play("screen\n");
        Assert.Contains("Level/Current: text \"4\"", Screens(again)[0]);
        Assert.Contains("skin=skin2", Screens(again)[0]);
    }

    [Fact]
    public void MusicFollowsItsSavedSwitchAndSoundsPlayByName()
    {
        Assert.Contains("[Audio] play bgm_music", Play("key O\n"));
        // Setting both audio ints to 0 turns off the music and the one-shot sounds.
        SavePlayer(1, 0, 1, "\"Audio_BG_ON\":0,\"Audio_Sound_ON\":0");
        string quiet = Play("click K\n");
        Assert.DoesNotContain("bgm_music", quiet);
        Assert.DoesNotContain("one-shot", quiet);
    }

    [Fact]
    public void TheGameReportsAdsAndItsLifecycle()
    {
        string output = Play("pause\nresume\nquit\n");
        Assert.Contains("[Umeng] start YOUR_UMENG_APP_KEY umeng", output);
        Assert.Contains("[AnyThink] initSDK YOUR_ANYTHINK_APP_ID", output);
        // Each lifecycle command prints exactly one log line right after its echo, and the quit
        // line is the last output of the run.
        Assert.EndsWith("> pause\n[Umeng] pause\n> resume\n[Umeng] resume\n> quit\n[Umeng] kill process", output.Trim());
    }

    [Fact]
    public void EntryMenuLoadsTheChosenScene()
    {
        // In the Entry scene, "gui" presses a button by its label, and the first screen lists the
        // three labels in order.
        string output = Play("screen\ngui Push\nwait 0.1\nscreen\n", scene: "Entry");
        var screens = Screens(output);
        Assert.Contains("gui buttons: AnalyticsEntry | Push | Social", screens[0]);
        Assert.Contains("[Scene] load PushDemo", output);
        Assert.DoesNotContain("gui buttons", screens[1]);
        Assert.Contains("[Scene] load SocialDemo", Play("gui Social\n", scene: "Entry"));
    }
}
