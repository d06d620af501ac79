/*
 * Drives the menus, start, game-over, revive and restart flow for one scene. It keeps its state in
 * PlayerPrefs integer flags that other scripts also read and write. Awake resets the per-session
 * flags and applies one-time defaults. UI buttons then call the toggle and start methods. GameOver
 * slows time and shows the game-over panel, and secondChance and secondChanceStart resume play
 * after a revive. Most delays wait in real time, so they still finish while Time.timeScale is near
 * zero. Screenshot must run before shareTexture, because sharing reads the texture that Screenshot
 * captures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using TMPro;
using System.IO;
using EasyMobile;
using System.Linq;
using Firebase;
using Firebase.Analytics;

public class GameManager : MonoBehaviour
{

    public GameObject gameOverPanel;
    public GameObject gamePlayMenu;
    public TextMeshProUGUI touchToStart;
    public TextMeshProUGUI coinText;
    public GameObject bestScoreObject;
    public GameObject bestScoreObjectUpside;
    public GameObject shopPanel;
    public GameObject optionsPanel;
    public GameObject PlayerSprite;
    public GameObject leaderBoardPanel;
    public GameObject howtoplayPanel;

    public GameObject usernameSubmitBlock;
    public GameObject timerObj;
    public GameObject rateUsBlock;
    public GameObject spriteImage;
    public GameObject beforeGameOverPanel;
    public GameObject stairManager;
    public GameObject PowerUpPanel;

    public Player player;
    public GameObject hsReset;
    /// <summary>
    /// Handle of the running TimerEnum, kept so that a new timer call can stop it first.
    /// </summary>
    Coroutine lastTimerCoroutine;
    AdManager adManager;

    /// <summary>
    /// Filled by CaptureScreenshot, then read by EndGameAnims and shareTexture.
    /// </summary>
    Texture2D textureScreenShot;
    int clickCount;

    private void Awake()
    {
        startValues();
        // Looked up by name, so the scene needs an object named AdManager that has this component.
        adManager = GameObject.Find("AdManager").GetComponent<AdManager>();
    }

    void startValues()
    {

        // These per-session flags are cleared on every scene load, including each reload done by
        // Restart.
        PlayerPrefs.SetInt("Playable",0);
        // Time.timeScale is global and survives a scene load, so the 0.01 left by
        // gameOverCoroutine has to be undone here.
        Time.timeScale = 1;
        PlayerPrefs.SetInt("DbReferenceInstantiate", 0); // make 0
        PlayerPrefs.SetInt("HighScoreBeated",0);

        // If this is the first time the player has played, set to default values
        if (PlayerPrefs.GetInt("FirstLogin") == 0 )
        {
            // A missing key reads as 0, so this block runs once per install. The "0item" key marks
            // the item at index 0 as owned, using the same indexNum + "item" key pattern that shop
            // items read.
            PlayerPrefs.SetInt("FirstLogin", 1);
            PlayerPrefs.SetInt("0item", 1);
            PlayerPrefs.SetInt("SoundOn", 1);
            PlayerPrefs.SetString("SpriteName", "default");
            PlayerPrefs.SetInt("SpriteNumber", 0);
            PlayerPrefs.SetInt("Gold", 0);
            PlayerPrefs.SetInt("Notifications", 1);
            PlayerPrefs.SetInt("Vibration", 1);


            // add music
            if (!GameObject.Find("Player").GetComponent<Player>().GetComponent<AudioSource>().isPlaying)
            {
                GameObject.Find("Player").GetComponent<Player>().PlaySound();
            }

            // Start with Popup Open if the player has not played before
            PlayerPrefs.SetInt("OtherPage", 1);
            // OtherPage stays 1 while this panel is open, which keeps Escape in Update from
            // quitting the app.
            howtoplayPanel.SetActive(true);        

        }


        // version 2.00
        
        if (PlayerPrefs.GetInt("Version2") == 0)
        {
            // Once Version2 is set, this block never runs again, so notifications and vibration
            // are forced on only once.
            PlayerPrefs.SetInt("Notifications", 1);
            PlayerPrefs.SetInt("Vibration", 1);
            PlayerPrefs.SetInt("Version2", 1);
        }


        // version 2.05
        if (PlayerPrefs.GetInt("Version2.05") == 0)
        {
            // The flag is set first, so the reset below happens at most once. A best score above 1
            // is zeroed, and PopupOpen then blocks Escape-quit until hsResetClose clears it.
            PlayerPrefs.SetInt("Version2.05",1);
            if (PlayerPrefs.GetInt("BestScore") > 1)
            {
                PlayerPrefs.SetInt("BestScore",0);
                PlayerPrefs.SetInt("PopupOpen", 1);
                hsReset.SetActive(true);
                GetComponent<ScoreManager>().hsUpdater();
            }
        }


        // Set the correct amount of coins
        coinText.text = PlayerPrefs.GetInt("Gold").ToString();
    }

    
    // Update is called once per frame
    void Update()
    {
        // Quits only when no popup, side page or game-over screen has its flag set. GameOver sets
        // GameOverSet when it starts, and Restart clears it.
        if (Input.GetKeyDown(KeyCode.Escape) && PlayerPrefs.GetInt("PopupOpen") == 0 && PlayerPrefs.GetInt("OtherPage") == 0 
            && PlayerPrefs.GetInt("GameOverSet") == 0)
        {
            Application.Quit();
        }
    }


    // Resume game when resurrection chance is offered and watched the ad
    public void secondChance()
    {

        // Revive sequence: clear power-ups and the death effect, rebuild the stairs, then place
        // the player at the height StairManager reports.
        player.StopPowerUps();
        
        touchToStart.gameObject.SetActive(true);
        touchToStart.text = "Touch To Continue";
        player.isSecondChance = true;

        Destroy(player.deadEffectObject);

        // The stairs are rebuilt before playerPos is read, so the player's position matches the
        // new layout.
        stairManager.GetComponent<StairManager>().DestroyAllStairsAndMakeNew();

        player.gameObject.transform.localPosition =  new Vector3(0, stairManager.GetComponent<StairManager>().playerPos(), 0);

        player.firstDeath = true;
        // Restores normal speed in case a game over has slowed time to 0.01.
        Time.timeScale = 1;

    }


    // After resurrection, the player can resume the game

    public void secondChanceStart()
    {
        
        // Hides the continue prompt and the revive-offer panel that secondChance left on screen.
        touchToStart.gameObject.SetActive(false);
        beforeGameOverPanel.SetActive(false);
    }
    



    // Set End game panel active when button is clicked
    public void GameOverWatchAd()
    {
        // The guard keeps repeated calls from reactivating a panel that is already open.
        if (!beforeGameOverPanel.activeSelf)
        {
            beforeGameOverPanel.SetActive(true);
        }
    }

    public void GameOver()
    {
        
        // Returns at once; the panel appears about 0.4 real seconds later.
        StartCoroutine(gameOverCoroutine());
        
    }

    public void changeTimeScaleAfterSecond(float sec,float timeScale)
    {
        StartCoroutine(changeTimeScaleAfterSecondCoroutine(sec,timeScale));
    }
    /// <summary>
    /// Waits in real time, so the delay is not affected by the time scale it is about to change.
    /// </summary>
    IEnumerator changeTimeScaleAfterSecondCoroutine(float sec, float timeScale)
    {
        yield return new WaitForSecondsRealtime(sec);
        Time.timeScale = timeScale;
    }


    IEnumerator gameOverCoroutine()
    {
        
        // Runs as a separate coroutine: 0.1 real seconds from now the time scale drops to 0.01,
        // giving near-frozen slow motion while the score text plays its endGame animation.
        changeTimeScaleAfterSecond(0.1f, .01f);
        GetComponent<ScoreManager>().currentScoreText.GetComponent<Animator>().SetTrigger("endGame");

        yield return new WaitForSecondsRealtime(.1f);

        // 1 means this run beat the best score, and it is submitted before the panel opens.
        // startValues clears the flag on each load.
        if (PlayerPrefs.GetInt("HighScoreBeated") == 1) { 
            gameObject.GetComponent<SubmitHighScore>().UpdateHighscore();
        }

        


        // Total delay before the panel opens is 0.1 + 0.3 = 0.4 real seconds.
        yield return new WaitForSecondsRealtime(.3f);

        gameOverPanel.SetActive(true);

        // Set new highscore actve if highscore has been beat

        if (PlayerPrefs.GetInt("HighScoreBeated") == 1)
        {
            // The panel's last child is the new-high-score marker, so the child order inside
            // gameOverPanel matters.
            gameOverPanel.transform.GetChild(gameOverPanel.transform.childCount- 1).gameObject.SetActive(true);
        }

        // Show interstitial ad

        adManager.showInterstitial();
        

    }



    public void Restart()
    {

        // When PlayCount is a multiple of 20 (e.g. 40), a player who has submitted a high score
        // and not yet rated sees the rate prompt instead of a reload. From there the scene reloads
        // only through RateUsNo. On the fourth showing RateUsBlock reaches 4 and RateUs is set, so
        // the prompt stops appearing.
        if (PlayerPrefs.GetInt("PlayCount") % 20 == 0 && PlayerPrefs.GetInt("HighScoreSubmit") == 1 && PlayerPrefs.GetInt("RateUs") == 0)
        {
            PlayerPrefs.SetInt("RateUsBlock", PlayerPrefs.GetInt("RateUsBlock") + 1);
            rateUsBlock.SetActive(true);
            if (PlayerPrefs.GetInt("RateUsBlock") == 4)
            {
                PlayerPrefs.SetInt("RateUs", 1);
            }
        }
        else
        {
            // GameOverSet is cleared before the reload so that Escape can quit again in the fresh
            // scene.
            PlayerPrefs.SetInt("GameOverSet", 0);
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        
    }




    public void RateUsYes()
    {
        PlayerPrefs.SetInt("RateUs", 1);
        rateUsBlock.SetActive(false);
        // Opens the store page through the Android market URI scheme; this path does not reload
        // the scene.
        Application.OpenURL("market://details?id=com.ZenleNix.HighJump");
        
    }


    public void RateUsNo()
    {
        PlayerPrefs.SetInt("GameOverSet", 0);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    





    // When user taps to start the game
    public void GameStart()
    {
        // The menu panels are destroyed rather than hidden, so they exist again only after the
        // scene reloads.
        gameStartDestroy();

        // turn on bestscore texts
        bestScoreObject.transform.GetChild(0).gameObject.SetActive(true);
        bestScoreObject.transform.GetChild(1).gameObject.SetActive(true);

        // turn off bestscore(upper) texts
        bestScoreObjectUpside.GetComponent<Animator>().SetBool("disable",true);
        bestScoreObjectUpside.transform.GetChild(0).gameObject.SetActive(false);
        bestScoreObjectUpside.transform.GetChild(1).gameObject.SetActive(false);

        adManager.showBanner();

    }





    // Destroy objects that are used when just starting the game

    public void gameStartDestroy()
    {
        touchToStart.gameObject.SetActive(false);
        Destroy(shopPanel);
        Destroy(leaderBoardPanel);
        Destroy(howtoplayPanel);
        Destroy(gamePlayMenu);
        Destroy(PowerUpPanel);
    }





    // Open or close shop
    public void ShopToggle()
    {
        if (shopPanel.activeSelf)
        {
            PlayerPrefs.SetInt("OtherPage", 0);
            shopPanel.SetActive(false);
            gamePlayMenu.SetActive(true);
            PlayerPrefs.SetInt("Playable",0);
            GetComponent<ScoreManager>().updateCoin();
            // Reapplies the sprite, since selecting an owned item in the shop writes SpriteNumber
            // and SpriteName.
            PlayerSprite.GetComponent<SpriteController>().changeSprite();
            adManager.showBanner();
        }
        else
        {
            PlayerPrefs.SetInt("OtherPage", 1);
            shopPanel.SetActive(true);
            gamePlayMenu.SetActive(false);
            GetComponent<ScoreManager>().updateCoin();
            adManager.hideBanner();
            // hideBanner runs now and again 2 real seconds later through hideBannerAfter, so a
            // banner that appears within that window is hidden as well.
            StartCoroutine(hideBannerAfter());
        }
    }





    // Open or close leaderboard 
    public void LeaderBoardToggle()
    {
        if (leaderBoardPanel.activeSelf)
        {
            PlayerPrefs.SetInt("OtherPage", 0);
            leaderBoardPanel.SetActive(false);
            gamePlayMenu.SetActive(true);
            PlayerPrefs.SetInt("Playable", 0);
            // This flag mirrors whether the leaderboard panel is open.
            PlayerPrefs.SetInt("LeaderBoardToggle", 0);
            usernameSubmitBlock.SetActive(false);
            adManager.showBanner();
        }
        else
        {
            PlayerPrefs.SetInt("OtherPage", 1);


            PlayerPrefs.SetInt("LeaderBoardToggle", 1);
            
            leaderBoardPanel.SetActive(true);

            // Store the User name to firebase when opening leaderboard
            if (PlayerPrefs.GetInt("HighScoreSubmit") == 1 && !String.IsNullOrEmpty(PlayerPrefs.GetString("HighScoreName")))
            {
                // Pushes the stored name and best score only when a high score has been submitted
                // and the name is non-empty. This happens before CheckHighScore reloads the
                // leaderboard data.
                gameObject.GetComponent<LeaderboardController>().UpdateHighScore(PlayerPrefs.GetString("HighScoreName"), PlayerPrefs.GetInt("BestScore"));
            }

            // Load leaderboard controller to update the leader board data
            gameObject.GetComponent<LeaderboardController>().CheckHighScore();

            gamePlayMenu.SetActive(false);
            adManager.hideBanner();
            StartCoroutine(hideBannerAfter());
        }

        
    }



    // Open or close options
    public void OptionsToggle() 
    {
        if (optionsPanel.activeSelf)
        {
            // Unlike the shop and the leaderboard, options neither sets OtherPage nor hides
            // gamePlayMenu.
            optionsPanel.SetActive(false);
            PlayerPrefs.SetInt("Playable",0);
            adManager.showBanner();
        }
        else
        {
            optionsPanel.SetActive(true);
            adManager.hideBanner();
            StartCoroutine(hideBannerAfter());
        }
    }




    // Open or close how to play

    public void HowToPlayToggle()
    {
        if (howtoplayPanel.activeSelf)
        {
            PlayerPrefs.SetInt("OtherPage", 0);
            // The first two children are re-enabled on close so that the next open starts with
            // them visible.
            howtoplayPanel.transform.GetChild(0).gameObject.SetActive(true);
            howtoplayPanel.transform.GetChild(1).gameObject.SetActive(true);
            howtoplayPanel.SetActive(false);
            gamePlayMenu.SetActive(true);
            adManager.showBanner();
     
        }
        else
        {
            PlayerPrefs.SetInt("OtherPage", 1);
            howtoplayPanel.SetActive(true);
            gamePlayMenu.SetActive(false);
            // Reapplies the panel's tint, at alpha 0.95, every time it opens.
            howtoplayPanel.GetComponent<Image>().color = new Color(0.1141625f, 0.2358491f, 0.05451229f, .95f);
            adManager.hideBanner();
            StartCoroutine(hideBannerAfter());
        }
    }

    /// <summary>
    /// Waits in real time, so it still finishes while time is slowed.
    /// </summary>
    IEnumerator hideBannerAfter()
    {
        yield return new WaitForSecondsRealtime(2);
        adManager.hideBanner();
    }


    // Called from "HowToPlayCloseBtn", which is the "X" on the top right of HowToPlayPage
    public void HowToPlay2nd()
    {
        // Shares the toggle, so calling it while the panel is closed opens the panel.
        HowToPlayToggle();
    }


    // Called from "CoinAd" button
    public void coinAdActivate()
    {
        adManager.UserOptToWatchAdCoin();
    }

    // Called from "noViewAdCloseButton", which is the "X" button on the top right of the "Please Try Later" page
    public void noViewAdClose()
    {
        // The object tagged noViewTag holds two popups: child 0 is this one, and child 1 is the
        // earned-coin popup closed by earnedCoinClose.
        GameObject.FindGameObjectWithTag("noViewTag").transform.GetChild(0).gameObject.SetActive(false);
    }

    // Called from "resetCloseBtn", which is the "X" button on the top right of the "Congratulations" page
    public void hsResetClose()
    {
        hsReset.transform.GetChild(0).gameObject.SetActive(false);
        // Clearing PopupOpen lets Escape quit the app again.
        PlayerPrefs.SetInt("PopupOpen", 0);
    }

    public void earnedCoinClose()
    {
        GameObject.FindGameObjectWithTag("noViewTag").transform.GetChild(1).gameObject.SetActive(false);
        GetComponent<ScoreManager>().updateCoin();
    }


    // Called when a timer is required for the player to complete a task
    public void timer(int sec, string type)
    {
        if (!timerObj.activeSelf)
        {
            timerObj.SetActive(true);
        }
        // Any type other than "bad" gets the yellow fill.
        if (type == "bad")
        {
            // change UI to black color
            timerObj.GetComponent<Image>().color = Color.black;
        }
        else
        {
            timerObj.GetComponent<Image>().color = Color.yellow;
        }

        // start timer; a timer still running stops first
        if (lastTimerCoroutine != null)
        {
            StopCoroutine(lastTimerCoroutine);
        }
        lastTimerCoroutine = StartCoroutine(TimerEnum(sec));
    }


    // Main timer function
    IEnumerator TimerEnum(int time)
    {
        // Counts down in scaled time through Time.deltaTime, so a slowed time scale also slows the
        // timer. For example, with time 5, after 2.5 seconds fillAmount is 0.5. A time of 0 or
        // less skips the loop and hides the timer at once, so there is no division by zero.
        float timeLeft = time;
        while (true)
        {
            if (timeLeft > 0)
            {
                timeLeft -= Time.deltaTime;
                timerObj.GetComponent<Image>().fillAmount = timeLeft / time;
                yield return new WaitForEndOfFrame();
            }
            else
            {
                break;
            }
        }
        // A timer stopped by timer() skips this line, but that call has already started its
        // replacement.
        timerObj.SetActive(false);
    }
    


    // Called from 'Share Screenshot' button
    public void Screenshot()
    {
        StartCoroutine(CaptureScreenshot());
    }


    // Takes a screenshot and saves as texture
    IEnumerator CaptureScreenshot()
    {
        // Waits until the frame has finished rendering before capturing it.
        yield return new WaitForEndOfFrame();
        textureScreenShot = Sharing.CaptureScreenshot();
        // EndGameAnims reads textureScreenShot, so it runs only after the capture is done.
        EndGameAnims();
    }

    // Shares the screenshot
    public void shareTexture()
    {
        // Logs an analytics share event, then shares the last captured screenshot with a caption
        // built from CurrentScore. For example, a score of 42 gives the title "42pt" and a message
        // starting "42 Points!".
        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventShare,
        Firebase.Analytics.FirebaseAnalytics.EventShare, "Share");
        int currentScore1 = PlayerPrefs.GetInt("CurrentScore");
        Sharing.ShareTexture2D(textureScreenShot, currentScore1.ToString() + "pt", currentScore1.ToString() + " Points! " +
            "Can you beat me on High Jump? Download on https://highjump.example/share");
    }


    // Stops the highest score texts and turns on the panel trigger and shows the image
    void EndGameAnims()
    {
        // turn off bestscore texts
        bestScoreObject.transform.GetChild(0).gameObject.SetActive(false);
        bestScoreObject.transform.GetChild(1).gameObject.SetActive(false);
        

        // turn on bestscore(upper) texts
        bestScoreObjectUpside.transform.GetChild(0).gameObject.SetActive(true);
        bestScoreObjectUpside.transform.GetChild(1).gameObject.SetActive(true);


        // turn on sprite image
        spriteImage.SetActive(true);
        // Wraps the whole capture in a sprite with a centred pivot for display.
        spriteImage.GetComponent<Image>().sprite = Sprite.Create(textureScreenShot, new Rect(0, 0, textureScreenShot.width, textureScreenShot.height), new Vector2(.5f,.5f));

        // Trigger endgame animation
        bestScoreObjectUpside.GetComponent<Animator>().SetTrigger("bestScore");
    }



}
