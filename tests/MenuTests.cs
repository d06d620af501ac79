/*
 * Tests the main menu's pages: the Options sound switch and its save, the How To Play page, the
 * banner ad shown or hidden as pages open and close, and which Escape presses quit the game. Each
 * test starts the game with Launch, drives it through command strings passed to Run, and checks
 * objects by name, displayed texts, PlayerPrefs and the captured output.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void OptionsToggleTheSoundAndSaveCloses()
    {
        Launch();
        var music = Find("Player").GetComponent<AudioSource>();
        Run("GameManager OptionsToggle");
        // Opening Options on a fresh launch shows the notifications toggle already on.
        Assert.True(Find("NotificationsToggle").GetComponent<Toggle>().isOn);
        // The sound switch flips the "OFF"/"ON" label and stops or restarts the Player's
        // AudioSource on each call.
        Run("Options toggleSound");
        Assert.Equal("OFF", Text("SoundText"));
        Assert.False(music.isPlaying);
        Run("Options toggleSound");
        Assert.Equal("ON", Text("SoundText"));
        Assert.True(music.isPlaying);

        Run("SoundSlider value 0", "NotificationsToggle isOn false", "VibrationToggle isOn false", "Options clickOnSaveButton");
        // All three settings are zeroed before the save, so after saving the sum of the three
        // stored flags must be 0.
        Assert.Equal(0, PlayerPrefs.GetInt("SoundOn") + PlayerPrefs.GetInt("Notifications") + PlayerPrefs.GetInt("Vibration"));
        Assert.False(music.isPlaying);
        // Saving closes the panel, and the toggle after it opens the panel again.
        Assert.Null(Find("Options"));
        Run("GameManager OptionsToggle");
        Assert.NotNull(Find("Options"));
    }

    [Fact]
    public void HowToPlayOpensAndClosesByButtonXAndEscape()
    {
        Launch();
        // A first launch opens How To Play on its own, and Page2 belongs to that page.
        Assert.NotNull(Find("Page2"));
        Run("key Escape");
        Assert.Null(Find("HowToPlay"));
        Assert.False(Host.quit, "Escape closes the first launch's page");
        Run("GameManager HowToPlayToggle");
        Assert.NotNull(Find("Page2"));
        Assert.Null(Find("Menu"));
        Run("GameManager HowToPlay2nd");
        Assert.Null(Find("HowToPlay"));
        Assert.NotNull(Find("Menu"));
        // Escape on a How To Play page opened from the menu closes it without quitting.
        Run("GameManager HowToPlayToggle", "key Escape");
        Assert.Null(Find("HowToPlay"));
        Assert.False(Host.quit);
        // Two toggles in a row open the page and close it again.
        Run("GameManager HowToPlayToggle", "GameManager HowToPlayToggle");
        Assert.Null(Find("HowToPlay"));
    }

    [Fact]
    public void TheBannerHidesWhilePagesAreOpenAndShowsAfter()
    {
        Launch();
        Run("GameManager HowToPlay2nd", "wait 2.5");
        // The output is read and discarded here, so the checks in the loop see only text written
        // after this point.
        Output();
        foreach (var toggle in new[] { "ShopToggle", "LeaderBoardToggle", "OptionsToggle", "HowToPlayToggle" })
        {
            Run("GameManager " + toggle, "wait 2.5");
            Run("GameManager " + toggle);
            // Closing a page that was open for 2.5 s shows the banner, and reopening it hides the
            // banner again.
            Assert.True(Output().Contains("Banner ad shown"), toggle);
            Run("GameManager " + toggle);
            Assert.True(Output().Contains("Banner ad hidden"), toggle);
            // The loop leaves each page closed and waits 2.5 s, so the next page starts from the
            // bare menu.
            Run("GameManager " + toggle, "wait 2.5");
        }
        Output();
        Touch();
        Assert.Contains("Banner ad shown", Output());
    }

    [Fact]
    public void NoBannerOnceAdsAreRemoved()
    {
        // The test expects the value 99 in AdsRemoved to stop the banner, the same value a paid
        // purchase stores in ShopTests.
        PlayerPrefs.SetInt("AdsRemoved", 99);
        Launch();
        Run("GameManager ShopToggle", "wait 2.5", "GameManager ShopToggle");
        Touch();
        Assert.DoesNotContain("Banner ad shown", Output());
    }

    [Fact]
    public void EscapeQuitsFromTheBareMenuOnly()
    {
        // A stored best score makes the launch open the reset popup, which the first Escape must
        // not quit through.
        PlayerPrefs.SetInt("BestScore", 5);
        Launch();
        Run("GameManager HowToPlay2nd", "key Escape");
        Assert.False(Host.quit, "the reset popup is open");
        Run("GameManager hsResetClose", "GameManager ShopToggle", "key Escape");
        Assert.False(Host.quit, "the shop is open");
        Assert.Null(Find("Shop"));

        PlayUntilGameOver();
        Run("key Escape");
        Assert.False(Host.quit, "the game-over panel is open");

        // The Escape right after game over does not quit. After a 0.1 s wait, a second Escape
        // quits.
        Run("wait 0.1", "key Escape");
        Assert.True(Host.quit);
    }
}
