/*
 * Drives the game from a fall, through the second-chance countdown, to the game-over screen and
 * what follows it. Each test seeds PlayerPrefs before Launch, then checks scene objects by name,
 * PlayerPrefs, the printed output and the database file. The driving is done by GameTest's
 * helpers: PlayUntilFall taps until BeforeGameOver or GameOver exists, and PlayUntilGameOver then
 * holds the countdown down for three seconds. Output() clears what it returns, so a test that
 * reads it twice sees only what was printed in between.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameOverTests : GameTest
{
    [Fact]
    public void ExtraHealthContinuesOnNewStairsAndTheNextFallEndsTheGame()
    {
        // Set before Launch so the extra life is already stored when the scenes load.
        PlayerPrefs.SetInt("ExtraHealth", 1);
        Launch();
        PlayUntilFall();
        // The Handheld stub prints this line, so finding it shows that the fall made the game
        // vibrate the phone.
        Assert.Contains("The phone vibrates", Output());
        Wait(1.6);
        Assert.Equal("4", Text("Countdown"));
        Assert.NotNull(Find("ExtraHealth"));

        // The short wait lets the frame run after the item click, so the spent life is written to
        // PlayerPrefs before it is read.
        Run("BeforeGameOver onClickItem", "wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("ExtraHealth"));
        Assert.Equal("Touch To Continue", Text("TouchToStart"));
        // The player must come back at x 0, above the bottom of the camera's view, and must not
        // move for a whole second, so play does not resume until a touch.
        var player = Find("Player").transform.position;
        Assert.Equal(0, player.x);
        Assert.True(player.y > Camera.main.transform.position.y - 4, "on the new stairs around the camera");
        Wait(1);
        Assert.Equal(player, Find("Player").transform.position);

        Touch();
        Assert.Null(Find("TouchToStart"));
        Assert.Null(Find("BeforeGameOver"));
        // With the life spent, this second fall must go straight to GameOver, and BeforeGameOver
        // must still be absent half a second later.
        PlayUntilFall();
        Wait(0.5);
        Assert.Null(Find("BeforeGameOver"));
        Assert.NotNull(Find("GameOver"));
    }

    [Fact]
    public void TheCountdownRunsOutIntoGameOverAndHoldingSpeedsItUp()
    {
        Launch();
        PlayUntilFall();
        Assert.Null(Find("ExtraHealth"));
        // These two waits bracket the run-out: six seconds after the fall GameOver must not exist
        // yet, but one second later it must.
        Wait(6);
        Assert.Null(Find("GameOver"));
        Wait(1);
        Assert.NotNull(Find("GameOver"));

        Launch();
        PlayUntilFall();
        // Holding the panel has to end the countdown within 2.5 seconds, well under the six-plus
        // seconds it takes when not held.
        Run("BeforeGameOver OnPointerDown", "wait 2.5");
        Assert.NotNull(Find("GameOver"));
    }

    [Fact]
    public void GameOverSlowsTimeMarksTheNewBestAndPushesItToTheLeaderboard()
    {
        PlayerPrefs.SetInt("HighScoreSubmit", 1);
        PlayerPrefs.SetString("HighScoreName", "ANN");
        PlayerPrefs.SetInt("Jump1stCount", 1);
        Launch();
        Run("PowerUpSelector onClickFirst");
        Touch();
        Wait(4);
        PlayUntilGameOver();
        // Assert.Equal on floats compares exactly, so the game must set precisely 0.01.
        Assert.Equal(0.01f, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("GameOverSet"));
        Assert.NotNull(Find("NewHighscore"));
        int best = PlayerPrefs.GetInt("BestScore");
        Assert.True(best >= 25);
        // The push must have stored the name with exactly the best score, e.g. "ANN":31 for a best
        // of 31.
        Assert.Contains("\"ANN\":" + best, Database());
        Wait(1.6);
        // Either spark copy counts, so the check passes if at least one of the two names is found.
        Assert.True(Find("Spark(Clone)") || Find("Spark2(Clone)"));
    }

    [Fact]
    public void WithoutANewBestThereIsNoMarkerAndNothingIsPushed()
    {
        PlayerPrefs.SetInt("HighScoreSubmit", 1);
        PlayerPrefs.SetString("HighScoreName", "ANN");
        // A stored best of 1000 is out of reach for this run, so neither the marker nor a push is
        // expected.
        PlayerPrefs.SetInt("BestScore", 1000);
        PlayerPrefs.SetInt("Version2.05", 1);
        Launch();
        PlayUntilGameOver();
        Assert.Null(Find("NewHighscore"));
        // Database() gives an empty string only when firebase.json was never written.
        Assert.Equal("", Database());
    }

    [Fact]
    public void AnInterstitialShowsAboutOneGameOverInFourUnlessAdsAreRemoved()
    {
        Launch();
        for (int i = 0; i < 20; i++)
            Run("GameManager GameOver", "wait 2.5");
        // With 20 game overs, one in four would be 5 ads; the test accepts anything from 2 to 10
        // so that the run's random draws still pass.
        Assert.InRange(Regex.Matches(Output(), "Interstitial ad plays").Count, 2, 10);

        PlayerPrefs.SetInt("AdsRemoved", 99);
        for (int i = 0; i < 10; i++)
            Run("GameManager GameOver", "wait 2.5");
        // The earlier Output() call cleared the buffer, so this checks only the ten game overs
        // after ads were removed.
        Assert.DoesNotContain("Interstitial ad plays", Output());
    }

    [Fact]
    public void RestartAndEscapeReloadTheGame()
    {
        Launch();
        PlayUntilGameOver();
        // Escape on the game-over screen must reload the game, not quit; the rating test below
        // checks that Escape on a fresh menu does quit.
        Run("key Escape", "wait 0.1");
        Assert.Null(Find("GameOver"));
        Assert.Equal("Touch To Start", Text("TouchToStart"));
        Assert.Equal(0, PlayerPrefs.GetInt("GameOverSet"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Host.quit);

        PlayUntilGameOver();
        Run("GameManager Restart", "wait 0.1");
        Assert.Null(Find("GameOver"));
        Assert.NotNull(Find("Menu"));
    }

    [Fact]
    public void EveryTwentiethPlayWithANameAsksForARatingUntilShownFourTimes()
    {
        PlayerPrefs.SetInt("HighScoreSubmit", 1);
        PlayerPrefs.SetString("HighScoreName", "ANN");
        // PlayCount 19 makes the coming play the twentieth.
        PlayerPrefs.SetInt("PlayCount", 19);
        PlayerPrefs.SetInt("RateUsBlock", 2);
        Launch();
        Run("GameManager HowToPlay2nd");
        PlayUntilGameOver();
        Run("GameManager Restart");
        Assert.NotNull(Find("RateUs"));
        Assert.Equal(0, PlayerPrefs.GetInt("RateUs"));
        Run("GameManager RateUsNo", "wait 0.1");
        Assert.Null(Find("GameOver"));
        Run("key Escape");
        Assert.True(Host.quit, "Escape quits from the fresh menu");
        // Host.quit is a static flag, so it is cleared by hand before the plays that follow.
        Host.quit = false;

        // Re-seeding 39, and later 59, makes each next play land on 40 and then 60, so a rating
        // prompt is due each time.
        PlayerPrefs.SetInt("PlayCount", 39);
        PlayUntilGameOver();
        Run("GameManager Restart");
        Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
        Run("GameManager RateUsYes");
        Assert.Null(Find("RateUs"));
        // Application.OpenURL prints "Opening" plus the URL, so this shows that a market link was
        // opened.
        Assert.Contains("Opening market://", Output());

        PlayerPrefs.SetInt("PlayCount", 59);
        PlayUntilGameOver();
        Run("GameManager Restart", "wait 0.1");
        Assert.Null(Find("RateUs"));
        Assert.Null(Find("GameOver"));
    }

    [Fact]
    public void TheScreenshotShowsWithTheBestScoreAndIsShared()
    {
        Launch();
        PlayUntilGameOver();
        Run("GameManager Screenshot");
        Assert.NotNull(Find("Screenshot").GetComponent<Image>().sprite);
        Assert.NotNull(Find("UpperBestScore"));
        Assert.Null(Find("BestScore"));
        // The Animator stub keeps the bools the game sets, so this reads the flag the screenshot
        // view raised.
        Assert.True(Find("UpperBest").GetComponent<Animator>().GetBool("bestScore"));
        Assert.Equal(PlayerPrefs.GetInt("BestScore").ToString(), Text("UpperBestScore"));

        // Clears earlier output so the check below sees only what shareTexture prints.
        Output();
        Run("GameManager shareTexture");
        int score = PlayerPrefs.GetInt("CurrentScore");
        // The share text repeats the current score twice, e.g. a score of 37 gives "Share sheet:
        // 37pt - 37 Points!".
        Assert.Contains("Share sheet: " + score + "pt - " + score + " Points!", Output());
    }
}
