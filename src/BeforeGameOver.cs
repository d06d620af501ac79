/*
 * Runs the second-chance panel shown when the player dies: a countdown number and a draining fill
 * image that run faster while a pointer is held down. Two coroutines step the countdown, and
 * Update reads the adStarted and watchingAds flags that onClickVideo, onClickItem and AdManager
 * set. While adStarted is true the countdown is held at zero and the text coroutine waits; once
 * watchingAds is true, Update stops both coroutines, hides the first three children and calls
 * GameManager.secondChance a single time. If the countdown ends without watchingAds, the panel
 * plays its close animation and disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BeforeGameOver : MonoBehaviour
{

    public TextMeshProUGUI countdownText;
    /// <summary>
    /// Counted down from 5; the loop runs while count is at least 0, so six numbers are shown.
    /// </summary>
    float count = 5;
    float waitTime = 1f;
    /// <summary>
    /// Each image step removes 0.0125 fill, so a full image takes 80 steps: 80 × 0.0625 s = 5 s,
    /// matching five 1 s text steps, and when pressed 80 × 0.0164 s ≈ 1.3 s against 5 × 0.25 s =
    /// 1.25 s.
    /// </summary>
    float waitTimeImage = 0.0625f;


    public Player player;

    public Image countdownImage;
    float fillAmount = 1f;

    Coroutine countdownTextCoroutine;
    Coroutine countdownImageCoroutine;

    public bool watchingAds;
    public bool adStarted;

    bool clickedButton;

    bool ispressed;

    bool forOnce = true;

    AdManager adManager;

    int extraHealthCount;

    public GameObject extraHealth;


    // Start is called before the first frame update
    void Start()
    {
        adManager = GameObject.Find("AdManager").GetComponent<AdManager>();
        countdownTextCoroutine = StartCoroutine(startCountdown());
        countdownImageCoroutine = StartCoroutine(countdownImageStart());
        extraHealthCount = PlayerPrefs.GetInt("ExtraHealth");

        if(extraHealthCount < 1)
        {
            extraHealth.SetActive(false);
        }
    }

    private void Update()
    {
        if (!adStarted)
        {


            if (!watchingAds)
            {
                countdownImage.fillAmount = fillAmount;


                // Holding a pointer shortens both step times, so the countdown runs about four
                // times faster.
                if (ispressed == true && count >= 0)
                {
                    waitTime = 0.25f;
                    waitTimeImage = 0.0164f;

                }
                else
                {
                    waitTimeImage = 0.0625f;
                    waitTime = 1f;
                }
            }
            else
            {
                // forOnce makes the continue run once even though Update keeps seeing watchingAds
                // as true every frame.
                if (forOnce)
                {
                    StopCoroutine(countdownTextCoroutine);
                    StopCoroutine(countdownImageCoroutine);
                    transform.GetChild(0).gameObject.SetActive(false);
                    transform.GetChild(1).gameObject.SetActive(false);
                    transform.GetChild(2).gameObject.SetActive(false);

                    GameObject.Find("GameManager").GetComponent<GameManager>().secondChance();
                    forOnce = false;
                    player.alreadyDead = false;
                }
                // restart the game with the rewards
            }
        }
        else
        {

            // While a video plays, the count and fill are pinned at zero, so the text coroutine
            // leaves its loop and waits below.
            count = 0;
            fillAmount = 0;
            countdownImage.fillAmount = fillAmount;
            countdownText.text = count.ToString();
        }
    }

    private IEnumerator startCountdown()
    {

        // Realtime waits keep the countdown running regardless of Time.timeScale.
        yield return new WaitForSecondsRealtime(0.5f);
        while (count >= 0)
        {

            countdownText.text = count.ToString();


            yield return new WaitForSecondsRealtime(waitTime);
            if (clickedButton)
            {
                break;
            }
            count--;


        }
        // Polls on each fixed update until AdManager clears adStarted when the video closes or
        // fails to load.
        if (adStarted)
        {
            while (true)
            {
                yield return new WaitForFixedUpdate();
                if (!adStarted)
                {
                    break;
                }
            }
        }
        if (watchingAds)
        {

        }
        else
        {
            // No continue was chosen, so the panel plays its close trigger, waits 0.3 s for it and
            // then disables itself.
            player.firstDeath = true;
            GetComponent<Animator>().SetTrigger("close");
            yield return new WaitForSecondsRealtime(0.3f);
            gameObject.SetActive(false);
        }
    }

    private IEnumerator countdownImageStart()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        while (count >= 0)
        {
            fillAmount -= 0.0125f;

            yield return new WaitForSecondsRealtime(waitTimeImage);
        }
    }


    public void onClickItem()
    {
        if(extraHealthCount > 0)
        {
            // Spends one stored extra health and continues through the same watchingAds path as a
            // rewarded video.
            PlayerPrefs.SetInt("ExtraHealth", extraHealthCount - 1);
            watchingAds = true;
        }
        
    }

    public void onClickVideo()
    {
        // Set before the request so the countdown freezes at once; AdManager clears it when the
        // video closes or none is loaded.
        adStarted = true;
        adManager.UserOptToWatchContinueAd();
    }

    public void OnPointerDown()
    {
        ispressed = true;
    }

    public void OnPointerUp()
    {
        ispressed = false;
    }


}
