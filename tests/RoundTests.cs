/*
 * Tests a whole round, from the loading scene to the end of a climb. The checks cover the loading
 * bar and the switch to scene 1, the AdManager and Firebase objects that survive a restart, and
 * the defaults written on the first launch. They also cover the one-time reset of an old best
 * score, and scoring, gold and a jump boost bought beforehand.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RoundTests : GameTest
{
    [Fact]
    public void LaunchFillsTheBarLoadsTheGameAndKeepsAdManagerAndFirebase()
    {
        Scenes.Register();
        // Build index 0 is the loading scene. These checks follow it on its own instead of going
        // through Launch.
        SceneManager.LoadScene(0);
        Run("wait 0.05");
        // After 0.05 s the bar shows a quarter full, and 0.1 s later the loading object is gone
        // and scene 1 is active.
        Assert.Contains("Loading/LoadingBar: fill 0.25", Host.ScreenText());
        Wait(0.1);
        Assert.Null(Find("Loading"));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        var adManager = Find("AdManager");
        var firebase = Find("Firebase");
        Run("GameManager Restart", "wait 0.1");
        // After a restart Find returns the same AdManager and Firebase instances. The boolean
        // check then makes sure neither has been destroyed, since destroyed Unity objects test
        // false.
        Assert.Same(adManager, Find("AdManager"));
        Assert.Same(firebase, Find("Firebase"));
        Assert.True(adManager && firebase);
    }

    [Fact]
    public void FirstLaunchSetsDefaultsPlaysMusicAndOpensHowToPlayOnce()
    {
        Launch();
        Assert.Equal(0, PlayerPrefs.GetInt("Gold"));
        // The four values are ANDed, so a result of 1 means each has its lowest bit set.
        Assert.Equal(1, PlayerPrefs.GetInt("SoundOn") & PlayerPrefs.GetInt("Notifications") & PlayerPrefs.GetInt("Vibration") & PlayerPrefs.GetInt("0item"));
        Assert.Equal("default", PlayerPrefs.GetString("SpriteName"));
        Assert.True(Find("Player").GetComponent<AudioSource>().isPlaying);
        Assert.NotNull(Find("HowToPlay"));

        Run("GameManager Restart", "wait 0.1");
        // The page opens only on the first launch, so a restart leaves it closed.
        Assert.Null(Find("HowToPlay"));
    }

    [Fact]
    public void AnOldBestScoreIsResetOnceWithItsPopup()
    {
        PlayerPrefs.SetInt("BestScore", 7);
        Launch();
        // A stored best score of 7 is cleared to 0 at launch, and the upper label and the reset
        // popup show it.
        Assert.Equal(0, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal("0", Text("UpperBestScore"));
        Assert.NotNull(Find("ResetPopup"));

        Run("GameManager hsResetClose");
        Assert.Null(Find("ResetPopup"));
        Assert.Equal(0, PlayerPrefs.GetInt("PopupOpen"));

        // Writing 7 again and restarting shows the reset runs once: the popup stays away and 7 is
        // kept.
        PlayerPrefs.SetInt("BestScore", 7);
        Run("GameManager Restart", "wait 0.1");
        Assert.Null(Find("HighScoreReset"));
        Assert.Equal(7, PlayerPrefs.GetInt("BestScore"));
    }

    [Fact]
    public void ARoundClimbsStairsForScoreBestScoreAndGold()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Wait(0.12);
        // Child 1 of Stairs is a newly placed stair. Its x goes from beyond 5 to within 3 over one
        // second.
        var stair = Find("Stairs").transform.GetChild(1);
        Assert.True(Mathf.Abs(stair.position.x) > 5, "a new stair starts beside the screen");
        Wait(1);
        Assert.True(Mathf.Abs(stair.position.x) < 3, "and slides in");

        // The first touch starts the round: it hides the menu, the boosts and the upper best
        // score, shows the banner and counts a play.
        Touch();
        Assert.Null(Find("Menu"));
        Assert.Null(Find("PowerUps"));
        Assert.Null(Find("UpperBestScore"));
        Assert.Equal("0", Text("BestScore"));
        Assert.Contains("Banner ad shown", Output());
        Assert.Equal(1, PlayerPrefs.GetInt("PlayCount"));

        // 60 touches one sixth of a second apart make about 10 seconds of climbing.
        for (int i = 0; i < 60; i++)
        {
            Touch();
            Wait(1 / 6.0);
        }
        int score = PlayerPrefs.GetInt("CurrentScore");
        Assert.True(score > 3, "score " + score);
        Assert.Equal(score.ToString(), Text("Score"));
        // The best score starts at 0, so after the round it must equal the round's score.
        Assert.Equal(score, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(score.ToString(), Text("BestScore"));
        Assert.True(Camera.main.transform.position.y > 3);
        Assert.True(PlayerPrefs.GetInt("Gold") > 0);
        Assert.Equal(PlayerPrefs.GetInt("Gold").ToString(), Text("Coins"));
    }

    [Fact]
    public void ASelectedJumpBoostIsUsedAtTheStart()
    {
        // One first boost and two second boosts are owned before launch. The label of Boost2 shows
        // the count 2.
        PlayerPrefs.SetInt("Jump1stCount", 1);
        PlayerPrefs.SetInt("Jump2ndCount", 2);
        Launch();
        Assert.Equal("2", Find("Boost2").transform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text);
        // Selecting the second boost after the first leaves Jump1st at 0. The next click on the
        // second boost turns Jump2nd back to 0, and the third selects it again.
        Run("PowerUpSelector onClickFirst", "PowerUpSelector onClickSecond");
        Assert.Equal(0, PlayerPrefs.GetInt("Jump1st"));
        Run("PowerUpSelector onClickSecond");
        Assert.Equal(0, PlayerPrefs.GetInt("Jump2nd"));
        Run("PowerUpSelector onClickSecond");
        float start = Find("Player").transform.position.y;

        Touch();
        // Starting the round with the second boost selected uses one of them (2 to 1) and leaves
        // the first count at 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Jump2ndCount"));
        Assert.Equal(1, PlayerPrefs.GetInt("Jump1stCount"));
        Assert.Equal(0, PlayerPrefs.GetInt("Jump2nd"));
        Assert.Equal(1, PlayerPrefs.GetInt("JumpAway"));
        Wait(1);
        Assert.StartsWith("+", Text("JumpScore"));
        Assert.True(Find("Timer").GetComponent<Image>().fillAmount < 1);
        Wait(3);
        // Four seconds after the start the player must stand at least 50 * 1.5 - 3 = 72 units
        // above where it began. By then the boost is over, its score label is gone and at least 50
        // points are counted.
        Assert.True(Find("Player").transform.position.y > start + 50 * 1.5f - 3);
        Assert.Equal(0, PlayerPrefs.GetInt("JumpAway"));
        Assert.True(PlayerPrefs.GetInt("CurrentScore") >= 50);
        Assert.Null(Find("JumpScore"));
    }
}
