/*
 * xUnit tests that play input lines through a RagdollScene and check its Status text. One more
 * test runs the built example as a separate dotnet process, twice in one temporary folder, to
 * follow PlayerPrefs across runs. ScoreStatic.score, Time.timeScale, Save.score and the engine
 * clock are static and shared by every test. For that reason parallel runs are switched off and
 * the constructor resets the first three before each test.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays input lines through the example's scene. Engine and score state are static, so each test
/// starts from a new scene at normal speed with a zero score.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, and this initializer runs before the constructor
    /// body, so the scene exists before the static resets.
    /// </summary>
    readonly RagdollScene scene = new RagdollScene();

    public GameTests()
    {
        Time.timeScale = 1f;
        ScoreStatic.score = new ScoreStatic();
        Save.score = 0;
        // Start runs on every limb before a test plays lines, so the first input frame is not also
        // the Start frame.
        scene.Frame();
    }

    /// <summary>
    /// Lines play in order, and only the report after the last one is returned.
    /// </summary>
    string Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            scene.Play(line);
        }
        return scene.Status();
    }

    [Fact]
    public void BruiseHitScoresTheSpeedTimesThePartsFactor()
    {
        // The second assertion reads the running total: 10 from the first hit, plus 20 from the
        // headpart hit.
        Assert.StartsWith("score=10 fractures=0 bruises=1 timeScale=1 ", Play("1part (6) vert 10.9"));
        Assert.StartsWith("score=30 fractures=0 bruises=2 timeScale=1 ", Play("headpart earth 10"));
    }

    [Fact]
    public void NothingScoresAtThreeOrLessOnAnotherTagOrWhileResting()
    {
        // Each line plays its own frame: a hit at speed 3, a MainCamera tag, a rest, then a hit
        // while resting.
        string status = Play("headpart earth 3", "headpart MainCamera 20", "rest headpart", "headpart earth 40");
        Assert.StartsWith("score=0 fractures=0 bruises=0 timeScale=1 ", status);
        Assert.Contains("detached=0 shown=0 ", status);
    }

    [Fact]
    public void FractureHitSlowsTimeZoomsAndMarksEveryLimb()
    {
        string status = Play("headpart earth 18.7");
        Assert.StartsWith("score=126 fractures=1 bruises=1 timeScale=0.5 camera=7.76 ", status);
        Assert.Contains("red=1 plain=12 ", status);
    }

    [Fact]
    public void BodypartGetsNoSecondSpriteWhileOneIsAttached()
    {
        string status = Play("bodypart (1) earth 15", "bodypart earth 15");
        Assert.StartsWith("score=120 fractures=3 bruises=2 ", status);
        // Each count includes the limb's inactive go child.
        Assert.Equal(2, scene.Part("bodypart").transform.GetChildCount());
        Assert.Equal(3, scene.Part("bodypart (1)").transform.GetChildCount());
    }

    [Fact]
    public void SlowMotionEndsAndSpritesGoAfterOneScaledSecond()
    {
        // Wait 1.9 is 95 frames, only 0.95 scaled seconds at timeScale 0.5. The 10 frames of wait
        // 0.2 are expected to cross one scaled second.
        Assert.Contains("timeScale=0.5 camera=7.76 ended=False red=6 plain=7 ", Play("1part (3) earth 15", "wait 1.9"));
        Assert.Contains("timeScale=1 camera=7.76 ended=False red=0 plain=0 ", Play("wait 0.2"));
    }

    [Fact]
    public void ThornHitScoresLargerFactorsAndLeavesTheRedSkull()
    {
        Assert.StartsWith("score=2000 fractures=1 bruises=1 timeScale=0.5 camera=7.76 ended=False red=1 plain=0 ", Play("headpart thorns 20"));
        Assert.Contains("timeScale=1 camera=7.76 ended=False red=1 plain=0 ", Play("wait 3"));
    }

    [Fact]
    public void DismemberHitDetachesTheLimbAndTheHeadEmits()
    {
        Assert.Contains("timeScale=0.1 camera=7.76 ended=False red=1 plain=12 detached=1 shown=1 emission=0", Play("headpart earth 40"));
        // Wait 0.02 is exactly one frame, 0.002 scaled seconds at timeScale 0.1.
        Assert.Contains("timeScale=0.1 camera=7.76 ended=False red=1 plain=12 detached=1 shown=1 emission=149.6", Play("wait 0.02"));
        // Wait 19.9 is 995 frames, 1.99 scaled seconds at 0.1, and slow motion is still expected.
        Assert.Contains("timeScale=0.1 ", Play("wait 19.9"));
        Assert.Contains("timeScale=1 ", Play("wait 0.2"));
    }

    [Fact]
    public void TheBodysGoIsNeverShown()
    {
        Assert.Contains("detached=1 shown=0 ", Play("bodypart thorns 40"));
    }

    [Fact]
    public void RestingEasesTheCameraBackAndLiftingLetsHitsScoreAgain()
    {
        Assert.Contains("camera=7.86 ", Play("1part (6) earth 18.7", "rest headpart", "wait 0.2"));
        Assert.StartsWith("score=182 fractures=4 bruises=2 timeScale=0.5 camera=7.86 ", Play("lift headpart", "wait 0.2", "headpart vert 10"));
    }

    [Fact]
    public void AfterAFractureHitTheLimbScoresFromItsOwnSpeed()
    {
        Assert.StartsWith("score=146 fractures=1 bruises=2 ", Play("kick 0", "headpart earth 18.7", "headpart earth 10"));
    }

    [Fact]
    public void RunEndsWhileTheKickedBodyStands()
    {
        // Read without playing a frame after the constructor's.
        Assert.Contains("ended=False", scene.Status());
        Assert.Contains("ended=True", Play("kick 0.1"));
        Assert.Contains("ended=False", Play("kick 0.2"));
    }

    [Fact]
    public void ScoreIsCarriedFromSaveAndBack()
    {
        // Set after the constructor's reset, so the new scene's first frame starts from 50; the
        // vert hit worth 10 is expected to write 60 back.
        Save.score = 50;
        RagdollScene next = new RagdollScene();
        next.Frame();
        Assert.StartsWith("score=50 ", next.Status());
        next.Play("1part (6) vert 10");
        Assert.Equal(60, Save.score);
    }

    [Fact]
    public void ProgressIsSavedOnQuitAndCarriedToTheNextStart()
    {
        // A fresh folder is the child's working directory, so PlayerPrefs.txt starts absent and
        // the second run reads what the first saved.
        string folder = Directory.CreateTempSubdirectory().FullName;
        Assert.EndsWith("saved sv=126 lvl0=0 lvl1=7", Start(folder, "kick 10\nheadpart earth 18.7\nlevel 1 7\n"));
        string next = Start(folder, "");
        Assert.StartsWith("score=126 ", next);
        Assert.EndsWith("saved sv=126 lvl0=0 lvl1=7", next);
    }

    /// <summary>
    /// Runs the compiled assembly that holds RagdollScene with dotnet. Closing standard input ends
    /// the example's read loop so that Quit runs.
    /// </summary>
    static string Start(string folder, string input)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(RagdollScene).Assembly.Location);
        start.WorkingDirectory = folder;
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        using (Process example = Process.Start(start))
        {
            example.StandardInput.Write(input);
            example.StandardInput.Close();
            // Reading all output before WaitForExit keeps a full output pipe from stalling the
            // child.
            string output = example.StandardOutput.ReadToEnd().Trim();
            example.WaitForExit();
            return output;
        }
    }
}
