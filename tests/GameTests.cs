/*
 * Drives the game through text commands, one per line, and checks scene state, saved prefs and
 * printed output after each step. Run routes "launch" to Program.Launch and every other line to
 * Program.Do, capturing what the commands print; Start prepends a launch. Tests share static state
 * (Console, PlayerPrefs, GameManager and Engine fields), which is why parallel runs are disabled.
 * Each test's constructor points PlayerPrefs at one temporary file and empties it, so values left
 * by earlier tests do not carry over.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each part of the game through the example's scenes and commands, at 800x480, with the prefs in a temporary file.</summary>
public class GameTests {
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test.
    /// </summary>
    public GameTests() {
        // Set before DeleteAll so that the wipe hits the temporary file.
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "tube-tests-playerprefs.txt"));
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Returns only the text written while these lines ran; earlier output is not included.
    /// </summary>
    static string Run(params string[] lines) {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try {
            foreach (var line in lines) {
                // Lines run in order, so a line's effect is in place before the next one runs.
                if (line == "launch") Program.Launch(); else Program.Do(line);
            }
        } finally {
            // Restored in finally so a throwing command does not leave later tests writing into
            // this test's buffer.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// The game is relaunched, so every call starts from the scene that Program.Launch sets up.
    /// </summary>
    static string Start(params string[] lines) => Run(new[] { "launch" }.Concat(lines).ToArray());

    /// <summary>
    /// Null when no object has that name, which lets tests assert that an object has been
    /// destroyed.
    /// </summary>
    static Transform Find(string name) => GameObject.Find(name)?.transform;

    static Color Colour(string name) => Find(name).renderer.material.color;

    /// <summary>Runs frames until the craft has hit a piece (failing after 10 s), and returns what they printed.</summary>
    static string UntilDead() {
        string output = "";
        // Output is appended one frame at a time, and the loop stops on the first frame after
        // death, so no frames past the hit are run.
        for (int frame = 0; frame < 600 && !GameManager.dead; frame++) output += Run("frames 1");
        Assert.True(GameManager.dead);
        return output;
    }

    /// <summary>Plays RandomLevel with the craft on the tube's axis until it hits a piece and the end screen is up.</summary>
    static void Die() {
        Run("load RandomLevel");
        UntilDead();
        // 120 frames covers the end-screen slide, which the death test shows finishing by 1 + 60 +
        // 45 = 106 frames.
        Run("frames 120");
    }

    [Fact]
    public void MenuStartSavesDefaultsAndKeepsOneMusicObjectAcrossScenes() {
        Start();
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Volume"));
        Assert.True(PlayerPrefsX.GetBool("Music"));
        Assert.Single(GameObject.FindGameObjectsWithTag("Music"));
        // After Play switches scenes, the Menu is loaded again to check that the music object is
        // not duplicated.
        Run("click 400 360", "frames 5", "load Menu", "frames 2");
        var music = Assert.Single(GameObject.FindGameObjectsWithTag("Music"));
        // The music object sits 5 units in front of the menu camera.
        Assert.Equal(Find("Main Camera").position.z + 5, music.transform.position.z);
    }

    [Fact]
    public void MenuButtonsGreyOnHoverAndLoadScenes() {
        // Hovering only moves the mouse, with no click; leaving the button returns it to white.
        Start("mouse 400 360", "frames 1");
        Assert.Equal(Color.grey, Colour("Play"));
        Run("mouse 400 100", "frames 1");
        Assert.Equal(Color.white, Colour("Play"));
        Run("click 400 360", "frames 1");
        Assert.Equal("RandomLevel", Application.loadedLevelName);
        // Start relaunches the game, so the second half begins from the menu rather than
        // RandomLevel.
        Start("click 400 288", "frames 130", "click 640 72", "frames 1");
        Assert.Equal("Calibrate", Application.loadedLevelName);
    }

    [Fact]
    public void OptionsTurnsTheMenuAndEscapeTurnsBackOrQuits() {
        // 130 frames gives the menu time to finish its 180-degree turn.
        Start("click 400 288", "frames 130");
        var menu = GameObject.Find("Menu");
        Assert.Equal(180, menu.transform.eulerAngles.y);
        Assert.True(menu.GetComponent<Options>().enabled);
        Assert.Contains("\"Full screen\"", Run("show"));
        Run("click 160 72", "frames 130");
        Assert.Equal(0, menu.transform.eulerAngles.y);
        Assert.False(menu.GetComponent<Options>().enabled);
        // Escape on the options side turns back without quitting; only a second Escape at the
        // front quits.
        Run("click 400 288", "frames 130", "key Escape", "frames 130");
        Assert.Equal(0, menu.transform.eulerAngles.y);
        Assert.Contains("Application.Quit", Run("key Escape"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void OptionsPanelSetsScreenMusicVolumeAndCredits() {
        // The panel's full-screen button switches the screen to 1920 wide, so the next click uses
        // that resolution's coordinates.
        Start("click 400 288", "frames 130", "click 400 434");
        Assert.True(Screen.fullScreen);
        Assert.Equal(1920, Screen.width);
        Run("click 960 976");
        Assert.False(Screen.fullScreen);
        // Restores 800x480 before the remaining clicks, whose coordinates are for that size.
        Run("screen 800 480", "click 400 354", "frames 1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Music"));
        Assert.False(PlayerPrefsX.GetBool("Music"));
        Run("click 400 354", "frames 1");
        Assert.Single(GameObject.FindGameObjectsWithTag("Music"));
        Assert.True(PlayerPrefsX.GetBool("Music"));
        // The scrollbar click's x sets the volume, and the same value is saved to prefs.
        Run("click 467 260", "frames 1");
        Assert.Equal(0.75f, AudioListener.volume, 0.01f);
        Assert.Equal(0.75f, PlayerPrefs.GetFloat("Volume"), 0.01f);
        Run("click 400 204", "frames 100");
        Assert.Equal(90, Find("Menu").eulerAngles.x);
        Assert.Contains("Made by", Run("show"));
        Run("click 400 130", "frames 100");
        Assert.Equal(0, Find("Menu").eulerAngles.x);
        Run("click 400 204", "frames 100", "key Escape", "frames 100");
        Assert.Equal(0, Find("Menu").eulerAngles.x);
    }

    [Fact]
    public void ScoresSlideTheMenuAndShowTheTable() {
        PlayerPrefs.SetString("HName0", "ann");
        PlayerPrefs.SetFloat("HScore0", 12.5f);
        Start("click 400 216", "frames 100");
        Assert.Equal(20, Find("Menu").position.z);
        var shown = Run("show");
        Assert.Contains("Label \"ann\"", shown);
        Assert.Contains("Label \"12.5\"", shown);
        Assert.Contains("Label \"5.\"", shown);
        // Splitting on the quoted word gives one more piece than it has occurrences: one filled
        // row and four "Empty" rows of the five.
        Assert.Equal(4, shown.Split("\"Empty\"").Length - 1);
        Run("click 112 72", "frames 100");
        Assert.Equal(-10, Find("Menu").position.z);
        Assert.DoesNotContain("Scores!", Run("show"));
        Run("click 400 216", "frames 100", "key Escape", "frames 100");
        Assert.Equal(-10, Find("Menu").position.z);
    }

    [Fact]
    public void ResetWipesScoresNamesAndCalibration() {
        PlayerPrefs.SetFloat("HScore0", 3);
        PlayerPrefs.SetString("HName0", "ann");
        PlayerPrefs.SetFloat("PlaneX", 0.2f);
        PlayerPrefs.SetFloat("Record", 3);
        Start("click 400 288", "frames 130", "click 400 72");
        // Passes only when none of the four keys exists after Reset.
        Assert.DoesNotContain(new[] { "HScore0", "HName0", "PlaneX", "Record" }, PlayerPrefs.HasKey);
    }

    [Fact]
    public void RunCountsDownThenTimesAndLaysOutTheHud() {
        Start("load RandomLevel", "axis Horizontal 1");
        Assert.Contains("GUIText CountGUI \"3\"", Run("show"));
        // Each countdown step lasts 60 frames: 3, 2, 1, Go!, and the label is gone after 240
        // frames.
        Assert.Contains("GUIText CountGUI \"2\"", Run("frames 60", "show"));
        var shown = Run("frames 60", "show");
        Assert.Contains("GUIText CountGUI \"1\"", shown);
        // The timer still reads 0 during the countdown.
        Assert.Contains("\"Time: 0\"", shown);
        Assert.Contains("GUIText CountGUI \"Go!\"", Run("frames 60", "show"));
        shown = Run("frames 60", "show");
        Assert.DoesNotContain("CountGUI", shown);
        Assert.Contains("\"Time: 1", shown);
        Assert.Contains("GUITexture ScoreBackground scoreBackground [0 440 240 40]", shown);
        // The rect prints as x, y, width, height. At 800x480 the pause button covers x 720 to 784
        // and y 11.4 to 91.4, counted from the bottom.
        Assert.Contains("GUITexture PauseGUI pause [720 11.4 64 80]", shown);
        shown = Run("screen 1280 720", "frames 1", "show");
        // At 1280x720, x scales by 1.6 (720 to 1152) and y by 1.5 (11.4 to 17.1), while width and
        // height both scale by 1.6.
        Assert.Contains("GUITexture PauseGUI pause [1152 17.1 102.4 128]", shown);
        Assert.Contains("offset (-640, 360)", shown);
    }

    [Fact]
    public void AxesMoveTheCraftAfterTheCountdownWithTheCameraAtHalf() {
        Start("load RandomLevel", "axis Horizontal 1", "axis Vertical 1", "frames 120");
        // After 120 frames the countdown is still running, so the held axes have not moved the
        // craft.
        Assert.Equal(new Vector3(0, 0, -5), Find("Player").position);
        Run("frames 120");
        Vector3 craft = Find("Player").position, camera = Find("Main Camera").position;
        Assert.True(craft.x > 1 && craft.y > 1);
        // The camera follows the craft at half its x and y, within 0.1.
        Assert.Equal(craft.x / 2, camera.x, 0.1f);
        Assert.Equal(craft.y / 2, camera.y, 0.1f);
    }

    [Fact]
    public void TubeSpeedsUpRecyclesPassedObstaclesAndMakesNew() {
        Start("load RandomLevel", "axis Horizontal 1", "frames 60");
        var piece = Find("1").GetComponent<ObstacleManager>().deadlyChild;
        var angle = piece.eulerAngles.z;
        // At 160 frames the piece keeps its angle and the tube has not moved.
        Run("frames 100");
        Assert.Equal(angle, piece.eulerAngles.z);
        Assert.Equal(0, Find("Tube").position.z);
        Run("frames 30");
        var speed = TubeManager.speed;
        Run("frames 60");
        // In those 60 frames the speed rose by 0.1, and the passed obstacle was reset to a new
        // angle.
        Assert.Equal(speed + 0.1f, TubeManager.speed, 0.01f);
        Assert.NotEqual(angle, piece.eulerAngles.z);
        // The loop is bounded at 600 frames so it cannot hang if the tube never reaches z -15.
        for (int frame = 0; frame < 600 && Find("Tube").position.z > -15; frame++) Run("frames 1");
        Run("frames 1");
        Assert.Equal(30, Find("1").localPosition.z);
        Assert.Equal("Dead", Assert.Single(Find("1").Cast<Transform>()).tag);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Waiting").Length);
        // MakeNew removes obstacle "1" and places a new "4" at z 45.
        Run("message Tube MakeNew", "frames 1");
        Assert.Null(Find("1"));
        Assert.Equal(45, Find("4").localPosition.z);
    }

    [Fact]
    public void PauseStopsTimeAndItsButtonsResumeReplayOrLeave() {
        // The click at (750, 50) lands inside the pause button's rect [720 11.4 64 80], given y
        // counted from the bottom.
        Start("load RandomLevel", "frames 30", "click 750 50");
        Assert.Equal(0, Time.timeScale);
        // With timeScale 0, 120 frames let the countdown label go but advance nothing else.
        Run("frames 120");
        Assert.Null(Find("CountGUI"));
        var shown = Run("mouse 400 230", "frames 1", "show");
        Assert.Contains("GUITexture playButton play2", shown);
        Assert.DoesNotContain("PauseGUI", shown);
        Run("key P");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("3", Find("CountGUI").GetComponent<GUIText>().text);
        // Each replay or leave click follows a key press that reopens the pause buttons.
        Assert.Contains("LoadLevel: RandomLevel", Run("key Space", "click 240 230", "frames 1"));
        Assert.Contains("LoadLevel: Menu", Run("key P", "click 560 230", "frames 1"));
        Assert.Contains("LoadLevel: RandomLevel", Run("load RandomLevel", "key R"));
    }

    [Fact]
    public void DeathExplodesTheCraftAndSlidesInTheEndScreen() {
        Start("load RandomLevel");
        var output = UntilDead();
        Assert.Contains("Col", output);
        Assert.Contains("AudioSource.Play: Explosion", output);
        Assert.True(Find("Explosion").GetComponent<ParticleEmitter>().emit);
        Run("frames 1");
        Assert.Null(Find("Player"));
        Assert.NotNull(Find("Main Camera"));
        Assert.Null(Find("PauseGUI"));
        Assert.NotNull(Find("Score").GetComponent<GUIText>());
        // 60 frames after death the score text is removed, and the final-score panel is about
        // halfway, with its inset near 240.
        Run("frames 60");
        Assert.Null(Find("Score").GetComponent<GUIText>());
        // The panel's inset moves from about 240 to -240 over the next 45 frames.
        Assert.Equal(240, Find("finalScoreBackgroundGUI").GetComponent<GUITexture>().pixelInset.y, 10f);
        Run("frames 45");
        Assert.Equal(-240, Find("finalScoreBackgroundGUI").GetComponent<GUITexture>().pixelInset.y);
        Assert.Equal(GameManager.scoreRounded, PlayerPrefs.GetFloat("Record"));
        Assert.True(GameManager.newRecord);
        Assert.True(Find("GameManager").GetComponent<GameEnd>().enabled);
        Assert.Null(Find("Explosion"));
    }

    [Fact]
    public void RecordIsKeptOnlyWhenBeaten() {
        Start("load RandomLevel");
        UntilDead();
        // The record is set after death but before the end screen checks it, so an equal score
        // must not count as new.
        PlayerPrefs.SetFloat("Record", GameManager.scoreRounded);
        Run("frames 120");
        Assert.False(GameManager.newRecord);
        Run("load RandomLevel");
        UntilDead();
        // A record just 0.01 lower is beaten, so the end screen sets newRecord and saves the score
        // over it.
        PlayerPrefs.SetFloat("Record", GameManager.scoreRounded - 0.01f);
        Run("frames 120");
        Assert.True(GameManager.newRecord);
        Assert.Equal(GameManager.scoreRounded, PlayerPrefs.GetFloat("Record"));
    }

    [Fact]
    public void GameEndSubmitsTheNamedTimeAndLeaves() {
        PlayerPrefs.SetString("SubName", "zed");
        Start();
        Die();
        var shown = Run("show");
        Assert.Contains("Field \"zed\"", shown);
        Assert.Contains("Label \"Best: 0\"", shown);
        // The 15 typed letters are cut to the field's 10-character limit, giving "abcdefghij" for
        // both the table and the remembered name.
        Run("type abcdefghijklmno", "click 402 205", "frames 1");
        Assert.Equal("abcdefghij", PlayerPrefs.GetString("HName0"));
        Assert.Equal("abcdefghij", PlayerPrefs.GetString("SubName"));
        Assert.Equal(GameManager.scoreRounded, PlayerPrefs.GetFloat("HScore0"));
        Assert.Contains("Score submitted!", Run("show"));
        Assert.Contains("LoadLevel: RandomLevel", Run("click 540 60", "frames 1"));
        Die();
        Assert.Contains("LoadLevel: Menu", Run("click 260 60", "frames 1"));
    }

    [Theory]
    [InlineData(95f, "new:95,ann:90,bob:70,cat:50,dan:30")]
    [InlineData(60f, "ann:90,bob:70,new:60,cat:50,dan:30")]
    [InlineData(50f, "ann:90,bob:70,cat:50,new:50,dan:30")]
    [InlineData(5f, "ann:90,bob:70,cat:50,dan:30,eve:10")]
    public void SubmitInsertsTheTimeIntoTheFiveRowTable(float time, string table) {
        var rows = new[] { "ann", "bob", "cat", "dan", "eve" };
        for (int i = 0; i < 5; i++) {
            PlayerPrefs.SetString("HName" + i, rows[i]);
            PlayerPrefs.SetFloat("HScore" + i, new[] { 90, 70, 50, 30, 10 }[i]);
        }
        PlayerPrefs.SetString("SubName", "new");
        Start();
        // GameEnd is built and called directly, so the table logic runs without a death.
        var end = (GameEnd)new GameObject("End").AddComponent(typeof(GameEnd));
        end.superSkin = new GUISkin();
        end.Start();
        end.score = time;
        // A time enters above the first lower row, and ties go below. 50 lands after cat:50, and 5
        // beats no row, so eve:10 stays.
        end.AddScore();
        Assert.Equal(table, string.Join(",", Enumerable.Range(0, 5).Select(i => PlayerPrefs.GetString("HName" + i) + ":" + PlayerPrefs.GetFloat("HScore" + i))));
    }

    [Fact]
    public void KongregateSubmitsOnlyOnceThePageHasAnswered() {
        Assert.Contains("kongregateUnitySupport.initAPI('KongregateAPI', 'OnKongregateAPILoaded')", Start());
        Die();
        // Before the page answers, a submit only logs the rounded time and makes no external call.
        var output = Run("click 402 205");
        Assert.Contains($"Added {Mathf.RoundToInt(GameManager.scoreRounded)} to Kongregate!", output);
        Assert.DoesNotContain("ExternalCall", output);
        // The message's fields are split on '|'; the test checks only that the second field
        // becomes the user name.
        Run("message KongregateAPI OnKongregateAPILoaded 7|alice|tok");
        Assert.Equal("alice", Kongregate.userName);
        Die();
        Assert.Contains($"ExternalCall: kongregate.stats.submit(\"Best Time\", {Mathf.RoundToInt(GameManager.scoreRounded)})", Run("click 402 205"));
    }

    [Fact]
    public void CalibrationRollsTheBallAndSetStoresTheTilt() {
        Start("load Calibrate", "tilt 0.1 0", "frames 2");
        Assert.Contains("Please hold your device", Run("show"));
        Assert.Equal(0.5f * 15 / 0.84f, Find("Player").rigidbody.velocity.y, 0.01f);
        Run("tilt -0.3 0", "touch 208 72 Stationary");
        Assert.Equal(Color.grey, Colour("Set"));
        Run("touch 100 100 Stationary");
        Assert.Equal(Color.white, Colour("Set"));
        Assert.Contains("AudioSource.Play: Main Camera", Run("touch 208 72 Ended"));
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("PlaneX"), 0.001f);
        Assert.Equal(Vector3.zero, Find("Player").position);
        // The tilt -0.3 was saved as 0.3, and the speed uses 1 - 0.3² = 0.91, giving about 16.48.
        Assert.Equal(15 / (1 - 0.09f), Find("Player").GetComponent<PlaneCaliManager>().rotateSpeed, 0.01f);
        Assert.Contains("LoadLevel: Menu", Run("touch 592 72 Ended", "frames 1"));
        Assert.Contains("LoadLevel: Menu", Run("load Calibrate", "key Escape"));
    }

    [Theory]
    [InlineData(-1.2f, 0.9f)]
    [InlineData(0.5f, 0f)]
    public void SetClampsTheSavedTilt(float tilt, float saved) {
        // The expected values show the tilt saved with its sign flipped and held between 0 and
        // 0.9. So -1.2 becomes 1.2, capped to 0.9, and 0.5 becomes -0.5, raised to 0.
        Start("load Calibrate", $"tilt {tilt} 0", "touch 208 72 Ended");
        Assert.Equal(saved, PlayerPrefs.GetFloat("PlaneX"));
    }
}
