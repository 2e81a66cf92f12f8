/*
 * Exercises the race game end to end through Host: each test starts a scene, feeds it command
 * lines such as button names, "type", "hold" and "wait" with seconds, then checks canvasmanager,
 * gamemanager, the runners and the saved PlayerPrefs. xUnit builds a new GameTests for every test,
 * so the constructor resets the state that outlives a scene: it deletes the prefs file, zeroes the
 * static elimination count, replaces the ad bridge so its notice list starts empty, and captures
 * the console. The helper properties look the singletons and runners up again on each use, so they
 * follow scene reloads.
 */
using System.IO;
using System.Linq;
using Dreamteck.Splines;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives the host's own scenes with the lines a player would type.
public class GameTests
{
    /// <summary>
    /// Collects everything the game prints during one test; the privacy test searches it for the
    /// OpenURL line.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Prefs go to a fixed temp file that is deleted first, so no saved level, name or music
        // setting carries over from an earlier test.
        PlayerPrefs.file = Path.Combine(Path.GetTempPath(), "race-tests-prefs.txt");
        File.Delete(PlayerPrefs.file);
        // killedno is static and survives scene loads, so it is reset here; the round tests expect
        // 0 at the start and 1 after one elimination.
        gamemanager.killedno = 0;
        // SystemCaller ignores a notice it has already seen, so a list left over from another test
        // could keep the finish test from seeing its notice.
        SystemCaller.Instance = new SystemCaller();
        System.Console.SetOut(output);
    }

    /// <summary>
    /// Lines run in the given order, so "play", "wait 2" presses play and then lets two seconds of
    /// game time pass.
    /// </summary>
    static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Host.Run(line);
    }

    /// <summary>
    /// These are properties rather than fields, so after a LoadScene they return the objects of the
    /// new scene.
    /// </summary>
    static canvasmanager Canvas => canvasmanager.Instance;
    static gamemanager Game => gamemanager.Instance;
    static enemyscript[] Runners => Object.FindObjectsOfType<enemyscript>();
    /// <summary>
    /// Single throws unless the scene holds exactly one playerScript, which makes every use of
    /// Player also check that.
    /// </summary>
    static Transform Player => Object.FindObjectsOfType<playerScript>().Single().transform;
    /// <summary>
    /// The share of the spline covered, from 0 to 1; SplineFollower.Update clamps it at 1.
    /// </summary>
    static double Percent(Component runner) => runner.GetComponent<SplineFollower>().GetPercent();

    [Fact]
    public void BootLoadsTheSavedLevelAndKeepsOneAudioManager()
    {
        PlayerPrefs.SetInt("Levels", 2);
        Host.Start();
        AudioManager first = AudioManager.Instance;
        SceneManager.LoadScene(0);
        Run("wait 0.05");
        // With Levels saved as 2, loading index 0 must end with build index 2 active after the
        // short wait.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("竞赛 2", Canvas.LevelNum.text);
        // Reloading the boot scene must not leave a second AudioManager beside the one made by
        // Host.Start.
        Assert.Same(first, Object.FindObjectsOfType<AudioManager>().Single());
    }

    [Fact]
    public void LevelScreenShowsTheMenuLevelSavedNameAndMusic()
    {
        PlayerPrefs.SetString("PlayerName", "Zoe");
        PlayerPrefs.SetInt("Music", 1);
        Host.Start();
        // As the expected string shows, Screen names the active panel with its texts and shown
        // objects, then the standings on the next line, which StartsWith does not check.
        Assert.StartsWith("menuPanel: levelText=1 | shadowText=1 | LevelNum=竞赛 1 | nameText=Zoe | MusicOn\nstandings", Host.Screen());
        Assert.True(Canvas.aS.isPlaying);
    }

    [Fact]
    public void NameIsChangedSavedAndShownAsDefaultWhenEmpty()
    {
        Host.Start();
        Run("ChangeMethod");
        Assert.StartsWith("namePanel: nameChange=\n", Host.Screen());
        Run("type Kim Lee", "saveName");
        Assert.Equal("Kim Lee", PlayerPrefs.GetString("PlayerName"));
        Assert.StartsWith("menuPanel: levelText=1 | shadowText=1 | LevelNum=竞赛 1 | nameText=Kim Lee", Host.Screen());
        // A bare "type" enters an empty name; right after saving, the label shows one default, and
        // after a restart it reads "Player", so the two paths give different defaults.
        Run("ChangeMethod", "type", "saveName");
        Assert.Equal("玩家", Canvas.nameText.text);
        Host.Start();
        Assert.Equal("Player", Canvas.nameText.text);
        // ExitMethod leaves the name panel without saving and brings the menu back.
        Run("ChangeMethod", "ExitMethod");
        Assert.True(Canvas.menuPanel.activeSelf && !Canvas.namePanel.activeSelf);
    }

    [Fact]
    public void MusicButtonTurnsMusicOnAndOffAndSavesIt()
    {
        Host.Start();
        // The prefs file starts empty, so music starts off; the first press turns it on and stores
        // 1, and the second turns it off and stores 0.
        Run("MusicBtn");
        Assert.True(Canvas.MusicOn.activeSelf && !Canvas.MusicOff.activeSelf && Canvas.aS.isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Run("MusicBtn");
        Assert.True(!Canvas.MusicOn.activeSelf && Canvas.MusicOff.activeSelf && !Canvas.aS.isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
    }

    [Fact]
    public void PauseHaltsTheRaceAndGoOnResumesIt()
    {
        Host.Start();
        Run("play", "wait 2", "PauseBtn", "wait 1");
        double paused = Percent(Runners[0]);
        Run("wait 1");
        Assert.True(Canvas.PausePanel.activeSelf);
        // The comparison is exact, so even one frame of movement while paused would fail it.
        Assert.Equal(paused, Percent(Runners[0]));
        Run("GoOn", "wait 1");
        Assert.False(Canvas.PausePanel.activeSelf);
        Assert.True(Percent(Runners[0]) > paused);
    }

    [Fact]
    public void PrivacyPolicyOpensItsAddressAndExitQuits()
    {
        Host.Start();
        Run("PrivacyPolicy", "exit", "wait 1");
        Assert.Contains("OpenURL https://games.example/privacy-policy.html", output.ToString());
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void PlayFliesTheCameraOverAndStartsTheRace()
    {
        Host.Start();
        // Holding before play must leave the player at exactly 0.
        Run("hold", "wait 0.5");
        Assert.Equal(0.0, Percent(Player));
        Run("play", "wait 0.1");
        // At 0.1 s after play the camera is flying over: movement is blocked and the race has not
        // started.
        Assert.True(Game.dontmove && !Game.gameStart);
        Run("wait 1.5");
        // By 1.6 s the camera has handed over, mainCamera is false, and the player is moving.
        Assert.False(Object.FindObjectsOfType<CameraFollow>().Single().mainCamera);
        Assert.True(Game.gameStart && !Game.dontmove && Canvas.uIPanel.activeSelf && Percent(Player) > 0);
        Assert.StartsWith("uIPanel: distanceMeter\n", Host.Screen());
    }

    [Fact]
    public void CameraFollowsThePlayerThenRunsTheFinishSequenceToTheWinPanel()
    {
        Host.Start();
        Run("play", "hold", "wait 2");
        Transform camera = Object.FindObjectsOfType<CameraFollow>().Single().transform;
        // The offset taken at 2 s is the reference; three seconds later the camera must keep it to
        // within 0.5.
        Vector3 offset = camera.position - Player.position;
        Run("wait 3");
        Assert.InRange(Vector3.Distance(camera.position - Player.position, offset), 0f, 0.5f);
        Run("wait 4");
        // At 9 s the finish sequence has set rotate but the win panel is still hidden; by 12 s it
        // is shown, and notice "1" has been requested exactly once.
        Assert.True(Game.rotate);
        Assert.False(Canvas.winPanel.activeSelf);
        Run("wait 3");
        Assert.True(Canvas.winPanel.activeSelf);
        Assert.Equal(new[] { "1" }, SystemCaller.Instance.notices);
    }

    [Fact]
    public void ComputerRunnersTakeNamesStartStopForHazardsRespawnAndTakeEvents()
    {
        Host.Start();
        // Eight names are left in the pool and no runner's name is among them.
        Assert.Equal(8, Game.randomNames.Count);
        Assert.All(Runners, r => Assert.DoesNotContain(r.name, Game.randomNames));
        Assert.All(Runners, r => Assert.False(r.sF.enabled));
        Run("play", "wait 3");
        Assert.All(Runners, r => Assert.True(r.sF.enabled && Percent(r) > 0.2));

        enemyscript runner = Runners[0];
        // With glovesObs off, the test sets the position of the hazard named "1" by hand.
        Object.FindObjectsOfType<glovesObs>().Single().enabled = false;
        Transform glove = GameObject.Find("1").transform;
        // Two units ahead, the hazard stops the runner's follower; once the hazard is moved up to
        // y 50, the runner goes on.
        glove.position = runner.transform.position + runner.transform.forward * 2f;
        Run("wait 0.1");
        Assert.False(runner.sF.enabled);
        glove.position = new Vector3(0f, 50f, 0f);
        Run("wait 0.1");
        Assert.True(runner.sF.enabled);

        // Placed on the runner, the hazard hits it and sets dontMove; 2 s later the runner is back
        // between 0.1 and 0.11, behind the progress above 0.2 it had at 3 s.
        glove.position = runner.transform.position;
        Run("wait 0.1");
        Assert.True(runner.dontMove && !runner.sF.enabled);
        glove.position = new Vector3(0f, 50f, 0f);
        Run("wait 2");
        Assert.InRange(Percent(runner), 0.1, 0.11);
        Assert.False(runner.dontMove);

        // The stop lasts longer than 0.1 s and ends within 2.6 s of the command.
        Run("RandomStop " + runner.name, "wait 0.1");
        Assert.False(runner.sF.enabled);
        Run("wait 2.5");
        Assert.True(runner.sF.enabled);
        Run("LadderStart " + runner.name);
        Assert.False(runner.sF.motion.applyRotationY);
    }

    [Fact]
    public void RunnersSwimJumpCrawlAndTakeTheLaser()
    {
        Host.Start();
        Run("play", "wait 4.5");
        enemyscript runner = Runners[0];
        // At 4.5 s the runner is swimming, at speed 5 with its vertical offset at startOffset; by
        // 6.5 s it is back to speed 10 and orgOffset.
        Assert.True(runner.sF.followSpeed == 5f && runner.sF.motion.offset.y == runner.startOffset);
        Run("wait 2");
        Assert.True(runner.sF.followSpeed == 10f && runner.sF.motion.offset.y == runner.orgOffset);

        Run("JumpMethod " + runner.name, "wait 0.1");
        Assert.True(runner.dontMove && runner.sF.enabled);
        // JumpMethod gives an upward velocity of 15 while the follower keeps running;
        // JumpExitMethod stops it, and it restarts within 0.1 s.
        Assert.Equal(15f, runner.GetComponent<Rigidbody>().velocity.y);
        Run("JumpExitMethod " + runner.name);
        Assert.False(runner.sF.enabled);
        Run("wait 0.1");
        Assert.True(runner.sF.enabled);

        // Crawling, a hazard ahead freezes the animator rather than idling it.
        Run("CrawlMethodStart " + runner.name);
        Object.FindObjectsOfType<glovesObs>().Single().enabled = false;
        Transform glove = GameObject.Find("1").transform;
        glove.position = runner.transform.position + runner.transform.forward * 2f;
        Run("wait 0.1");
        Animator animator = runner.transform.GetChild(0).GetComponent<Animator>();
        Assert.False(animator.enabled || runner.sF.enabled);
        glove.position = new Vector3(0f, 50f, 0f);
        Run("wait 0.1");
        // After the hazard moves away, the crawl speed of 4 is still in effect.
        Assert.True(animator.enabled && runner.sF.enabled && runner.sF.followSpeed == 4f);

        // The laser holds the runner until the respawn, though nothing is ahead.
        Run("LaserMethod " + runner.name + " 1", "wait 1");
        Assert.False(runner.sF.enabled);
        Run("wait 1.05");
        // 2.05 s after the laser call, the runner is back in the 0.1 to 0.11 respawn range.
        Assert.InRange(Percent(runner), 0.1, 0.11);
    }

    [Fact]
    public void StandingsFollowProgressAndTheCrownSitsOnTheLeader()
    {
        Host.Start();
        Run("play", "wait 2");
        // At 2 s the player has not held, so it is last in the standings and a runner wears the
        // crown.
        Assert.True(Canvas.sliders.Last().isPlayer);
        Assert.NotNull(Canvas.crownPos.transform.parent.GetComponent<enemyscript>());
        Run("hold", "wait 6");
        Assert.True(Canvas.sliders[0].isPlayer);
        Assert.Same(Player, Canvas.crownPos.transform.parent);
        float[] values = Canvas.sliders.Select(s => s.mainSlider.value).ToArray();
        // The sliders must already be in descending order, and the top slider holds the player's
        // percent as a float.
        Assert.Equal(values.OrderByDescending(v => v), values);
        Assert.Equal((float)Percent(Player), Canvas.sliders[0].mainSlider.value);
    }

    [Fact]
    public void RoundEndsWithTheLastRunnerEliminatedWhenThePlayerIsHome()
    {
        Host.Start();
        Run("play", "hold", "wait 14");
        // After 14 s with the player holding, the last runner in the standings is eliminated: its
        // name is shown, loose is set, and its body is launched upward with physics on.
        GameObject last = Canvas.sliders.Last().Player;
        Assert.Equal(last.name, Canvas.eliminatedText.text);
        Assert.True(last.GetComponent<enemyscript>().loose);
        Rigidbody body = last.GetComponent<Rigidbody>();
        Assert.True(!body.isKinematic && body.velocity.y > 0);
        Assert.Equal(1, gamemanager.killedno);
        // Every runner stops and gets the loose animator flag, not only the eliminated one.
        Assert.All(Runners, r => Assert.True(!r.sF.enabled && r.transform.GetChild(0).GetComponent<Animator>().GetBool("loose")));
    }

    [Fact]
    public void RoundEndsWithTheFailPanelWhenThePlayerIsNotHome()
    {
        Host.Start();
        // Only the runners of playerList are counted.
        Object.FindObjectsOfType<glovesObs>().Single().enabled = false;
        Transform glove = GameObject.Find("1").transform;
        // Before play, a hazard placed at the finish still leaves winPos at 0.
        glove.position = GameObject.Find("finish").transform.position;
        Run("wait 0.1");
        Assert.Equal(0, Game.winPos);
        glove.position = new Vector3(0f, 50f, 0f);
        Run("play", "wait 13");
        Assert.True(Canvas.failPanel.activeSelf);
        Assert.Equal(0, gamemanager.killedno);
        Transform camera = Object.FindObjectsOfType<CameraFollow>().Single().transform;
        // On failure the camera sits 10 units from the player and faces it, and its x does not
        // round to 0 at one decimal.
        Assert.InRange(Vector3.Distance(camera.position, Player.position), 9.9f, 10.1f);
        Assert.InRange(Vector3.Distance(camera.position + camera.forward * 10f, Player.position), 0f, 0.1f);
        Assert.NotEqual(0f, camera.position.x, 1);

        // The player arriving after the round has ended is not counted.
        Run("hold", "wait 10");
        Assert.Equal(3, Game.winPos);
        Assert.False(Game.rotate || Canvas.winPanel.activeSelf);
    }

    [Fact]
    public void NextLevelAdvancesOnlyAfterAnEliminationAndRetriesReload()
    {
        Host.Start();
        // NextLevel with no elimination reloads build index 1 and leaves Levels unset, so GetInt
        // gives 0.
        Run("NextLevel", "wait 0.05");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(0, PlayerPrefs.GetInt("Levels"));
        Run("play", "hold", "wait 14", "NextLevel", "wait 0.05");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(2, PlayerPrefs.GetInt("Levels"));
        // Moving to the next level sets the static killedno back to 0.
        Assert.Equal(0, gamemanager.killedno);
        Run("play", "wait 2", "RetryMethod", "wait 0.05");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Game.gameStart);
        // addNo is static and steps 0, 1, 2 on each menu retry; from 2 the next value is 0.
        int addNo = canvasmanager.addNo;
        Run("MenuRetryMethod", "wait 0.05");
        Assert.Equal((addNo + 1) % 3, canvasmanager.addNo);
        Assert.Equal("竞赛 2", Canvas.LevelNum.text);
    }

    [Fact]
    public void ObstaclesColourPinDropBobAndTurn()
    {
        Host.Start();
        Assert.Equal(1f, GameObject.Find("mesh").GetComponent<MeshRenderer>().material.color.a);
        Transform stone = GameObject.Find("stone").transform;
        Run("wait 0.2");
        // The stone falls below 5 and, by 1.2 s, rests at exactly 5 with DropStones turned off.
        Assert.True(stone.position.y < 5f);
        Run("wait 1");
        Assert.Equal(5f, stone.position.y);
        Assert.False(stone.GetComponent<DropStones>().enabled);
        Transform gloves = GameObject.Find("gloves").transform;
        Assert.True(Quaternion.Angle(gloves.rotation, Quaternion.identity) > 1f);

        Transform fans = GameObject.Find("crowd").transform;
        Run("play", "hold", "wait 0.3");
        // At 0.3 s every crowd member is at local y 0; a second later at least one has risen.
        Assert.All(fans.Cast<Transform>(), f => Assert.Equal(0f, f.localPosition.y));
        Run("wait 1");
        Assert.Contains(fans.Cast<Transform>(), f => f.localPosition.y > 0f);

        // The ball meets all three runners at once, and each is pinned and let go.
        GameObject ball = GameObject.Find("ball");
        // A box 10 units wide along x reaches every runner from the first runner's position.
        ball.GetComponent<BoxCollider>().size = new Vector3(10f, 1f, 1f);
        ball.transform.position = Runners[0].transform.position;
        GameObject.Find("ball 2").transform.position = Player.position;
        Run("wait 0.1");
        Rigidbody[] bodies = Runners.Select(r => r.GetComponent<Rigidbody>()).ToArray();
        Assert.All(bodies, b => Assert.True(b.isKinematic));
        Run("wait 0.5");
        // 0.5 s later each runner is released with a vertical velocity of -150.
        Assert.All(bodies, b => Assert.True(!b.isKinematic && b.velocity.y == -150f));
        Run("wait 0.2");
        Assert.Equal(-0.2558731f, GameObject.Find("ball 2").transform.localPosition.y);
    }
}
