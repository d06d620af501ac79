using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Firebase.Analytics;

/// <summary>
/// The shop has two panels: Skin and Other
/// skin panels contains all the sprites you can equip
/// other panel various things like removing ads, or buying gold / coins
/// </summary>
public class ShopController : MonoBehaviour
{
    public GameObject skinScrollView;
    public GameObject otherScrollView;
    public GameObject otherTab;
    public GameObject skinTab;
    public GameObject removeAds;

    public GameObject buyPanel;
    public GameObject buyItem;
    public GameObject noFundsText;

    public GameManager gamemanager;

    private AdManager adManager;

    void Awake()
    {
        // Requires an object named AdManager in the scene.
        adManager = GameObject.Find("AdManager").GetComponent<AdManager>();
        //default page visible is skin list
        activateSkinScrollView();
        //hide the remove ads option if ads are already removed
        if (PlayerPrefs.GetInt("AdsRemoved") == 99)
        {
            // 99 is the value Purchaser saves when ad removal is bought.
            removeAds.SetActive(false);
        }
        
        //hiding banner add incase of coming from main menu
        adManager.hideBanner();
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            gamemanager.ShopToggle();
        }
    }

    //hiding the banner after 4 seconds once entering the shop
    IEnumerator hideBanner()
    {
        yield return new WaitForSeconds(4f);
        adManager.hideBanner();
    }

    void OnDisable()
    {
        // Stops pending tab switches and the banner timer so they do not finish after the shop is
        // closed.
        StopAllCoroutines(); //for safety
    }

    //activating the skin animation enum
    public void activateSkinScrollView()
    {
        StartCoroutine(activateSkin());
    }

    //enum for ac-tivating the skin tab menu
    IEnumerator activateSkin()
    {
        // Switching runs in order: recolor the tabs, start the closing animation on the outgoing
        // view, show the incoming view 0.1 s later, then hide the outgoing view after another 0.2
        // s so the animation can play. Pressing both tabs within 0.3 s lets the two switches
        // overlap.
        otherTab.GetComponent<Image>().color = Color.grey;
        skinTab.GetComponent<Image>().color = Color.white;

        otherScrollView.GetComponent<Animator>().SetBool("closeAnim", true);
        yield return new WaitForSeconds(0.1f);

        skinScrollView.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        otherScrollView.SetActive(false);

    }

    //enum for activating the other tabs in the shop
    IEnumerator activateOther()
    {
        skinTab.GetComponent<Image>().color = Color.grey;
        otherTab.GetComponent<Image>().color = Color.white;

        skinScrollView.GetComponent<Animator>().SetBool("closeAnim", true);
        yield return new WaitForSeconds(0.1f);

        otherScrollView.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        skinScrollView.SetActive(false);

    }

    //method to calvate the alternative tab
    public void activateOtherScrollView()
    {
        StartCoroutine(activateOther());
    }

    //this one assigns an item to buy for item selling and updating the price etc. in shop
    public void AssignBuyItem(GameObject item)
    {
        buyItem = item;
    }

    //close button for closing the item purchase panel
    public void CloseButton()
    {
        buyPanel.SetActive(false);
    }

    //buy panel buy button sets item to being active
    public void BuyButton()
    {
        //trying to buy the item / sell item method
        buyItem.GetComponent<Item>().Sell();

    }

    /// <summary>
    /// Shows the message only when no object tagged noMoney exists, so repeated taps do not stack
    /// copies. Text and color are set on the source before cloning so the clone carries them; each
    /// clone is destroyed after 1 s.
    /// </summary>
    public void NoFunds()
    {
        //if theres no tag already instantiate the text
        if (GameObject.FindGameObjectWithTag("noMoney") == null)
        {
            noFundsText.GetComponent<TextMeshProUGUI>().text = "NOT ENOUGH GOLD!";
            noFundsText.GetComponent<TextMeshProUGUI>().color = Color.red;
            Destroy(Instantiate(noFundsText, gameObject.transform.parent), 1f);
        }
    }
}
