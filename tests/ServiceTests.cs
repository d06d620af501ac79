/*
 * Tests the ad, video and notification services as the game uses them. The checks cover the
 * rewarded gold video, the popup shown when no video is ready, the continue video that resumes a
 * fallen round, and the scheduling and cancelling of two reminder notifications.
 */
using UnityEngine;
using Xunit;

public class ServiceTests : GameTest
{
    [Fact]
    public void TheCoinVideoAddsFortyGold()
    {
        Launch();
        Run("GameManager coinAdActivate", "wait 1.1");
        Assert.Contains("Rewarded video plays", Output());
        Assert.Equal(40, PlayerPrefs.GetInt("Gold"));
        Assert.Equal("40", Text("Coins"));
        // The gold video must not also mark a continue as earned.
        Assert.Equal(0, PlayerPrefs.GetInt("ContinueEarned"));
    }

    [Fact]
    public void WithNoVideoReadyTheTryLaterPopupShowsAndTheCountdownGoesOn()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        // The ad is requested only 0.1 s after the scene load, and the test expects no video to be
        // ready yet.
        Run("wait 0.1", "GameManager coinAdActivate");
        Assert.NotNull(Find("TryLater"));
        Run("GameManager noViewAdClose");
        Assert.Null(Find("TryLater"));
        Assert.DoesNotContain("Rewarded video plays", Output());

        // A fall before a video is ready: the video button lets the countdown run out into the game over.
        Touch();
        // Moving the player 10 units below the origin makes it fall. With no video ready, the
        // video button leaves the countdown running, and the game-over panel is up within 7 s.
        Find("Player").transform.position = new Vector3(0, -10);
        Run("wait 0.1", "BeforeGameOver onClickVideo", "wait 7");
        Assert.NotNull(Find("GameOver"));
    }

    // The continue video, not the gold one, plays and pays no gold, and its close clears adStarted so the round goes on.
    [Fact]
    public void TheVideoContinuesTheRound()
    {
        Launch();
        PlayUntilFall();
        Run("BeforeGameOver onClickVideo", "wait 1.1");
        Assert.Equal("Touch To Continue", Text("TouchToStart"));
        Assert.Equal(0, PlayerPrefs.GetInt("Gold"));
        Touch();
        Assert.Null(Find("BeforeGameOver"));
    }

    [Fact]
    public void TwoNotificationsAreScheduledWhenTheyAreOn()
    {
        Launch();
        string output = Output();
        // Each reminder is logged as a title and a body separated by " / ".
        Assert.Matches("Notification in 24 h: .+ / .+", output);
        Assert.Matches("Notification in 48 h: .+ / .+", output);

        PlayerPrefs.SetInt("HighScoreSubmit", 1);
        PlayerPrefs.SetString("HighScoreName", "ANN");
        // The checks need the name-based text only once in the output gathered over ten restarts.
        for (int i = 0; i < 10; i++)
            Run("GameManager Restart", "wait 0.1");
        Assert.Contains("Hey ANN / Did you think that name much?", Output());

        PlayerPrefs.SetInt("Notifications", 0);
        Run("GameManager Restart", "wait 0.1");
        string off = Output();
        Assert.DoesNotContain("Notification in", off);
        // Turning notifications off schedules nothing and cancels the two that were pending.
        Assert.Contains("2 pending notifications cancelled", off);
    }
}
